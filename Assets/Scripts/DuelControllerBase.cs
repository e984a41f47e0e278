/*
 * Gives each duel controller the DuelSceneControllers instance, which is assigned when Start runs.
 */
using UnityEngine;

public class DuelControllerBase : MonoBehaviour
{
	protected DuelSceneControllers controllers;
	
	protected virtual void Start() {
		controllers = DuelSceneControllers.Instance;
	}
}
