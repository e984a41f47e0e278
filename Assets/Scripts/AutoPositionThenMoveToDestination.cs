/*
 * Runs the inherited AutoPosition Awake unchanged and holds a serialized destination Transform.
 */
using UnityEngine;

public class AutoPositionThenMoveToDestination : AutoPosition
{
    [SerializeField]
    private Transform destination;

    protected override void Awake()
    {
        base.Awake();
    }
}
