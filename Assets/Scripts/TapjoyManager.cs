/*
 * An empty MonoBehaviour with no fields, methods or Unity message handlers.
 */
using UnityEngine;

public class TapjoyManager : MonoBehaviour
{

}
