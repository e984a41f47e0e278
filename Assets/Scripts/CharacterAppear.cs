/*
 * Entrance animation: on start the object is moved 1000 units left and made transparent, then
 * tweened back to its original local position over 2 seconds while it fades in over 1 second.
 */
using UnityEngine;
using Holoville.HOTween;

public class CharacterAppear : MonoBehaviour {
	
	Vector3 originalPosition;
	
	// Use this for initialization
	void Start () {
		
		originalPosition = transform.localPosition;
		transform.localPosition += new Vector3(-1000, 0, 0);
		renderer.material.color = new Color(1, 1, 1, 0);
		
		HOTween.To(transform, 2f, new TweenParms().Prop("localPosition", originalPosition).Ease(EaseType.EaseOutExpo));
		HOTween.To(renderer.material, 1.0f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.EaseInCirc));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
