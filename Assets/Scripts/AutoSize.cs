/*
 * Once, in Awake, widens the object's local scale by the screen aspect ratio divided by
 * originalRatio. It scales x always and z only when shouldSetHeightAlso is set. y is never
 * changed.
 */
using UnityEngine;

public class AutoSize : MonoBehaviour {
    public bool shouldSetHeightAlso = false;
    public bool shouldIgnoreRatioSmallerThanOriginal = false;
	public float originalRatio = 1.5f;

	protected virtual void Awake()
	{
		float screenRatio = ((float) Screen.width / (float) Screen.height);

		float ratio = screenRatio / originalRatio;

        // With this flag set, screens narrower than originalRatio keep their scale. For example,
        // 4:3 gives 1.33 / 1.5 ≈ 0.89.
        if (ratio < 1f && shouldIgnoreRatioSmallerThanOriginal)
        {
            return;
        }

        if (shouldSetHeightAlso == false)
        {
		    transform.localScale = new Vector3(transform.localScale.x * ratio, transform.localScale.y, transform.localScale.z);
        }
        else
        {
            transform.localScale = new Vector3(transform.localScale.x * ratio, transform.localScale.y, transform.localScale.z * ratio);
        }
	}

	// Update is called once per frame
	void Update () 
	{
	}	
}
