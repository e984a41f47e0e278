/*
 * Replaces AutoSize's Awake without calling it. It always scales both x and z by the aspect ratio
 * over originalRatio, whatever shouldSetHeightAlso says.
 */
using UnityEngine;

public class AutoSizeForAndroidSplash : AutoSize {

    protected override void Awake()
    {
        float screenRatio = ((float)Screen.width / (float)Screen.height);

        // Comparing screenRatio with originalRatio directly is the same test as the base class's
        // ratio < 1.
        if (screenRatio < originalRatio && shouldIgnoreRatioSmallerThanOriginal)
        {
            return;
        }

        float ratio = screenRatio / originalRatio;

        transform.localScale = new Vector3(transform.localScale.x * ratio, transform.localScale.y, transform.localScale.z * ratio);
    }
}
