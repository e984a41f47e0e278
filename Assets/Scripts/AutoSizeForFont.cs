/*
 * Once at Awake, multiplies the text mesh's current scale on all three axes by the screen aspect
 * ratio over originalRatio.
 */
using UnityEngine;

public class AutoSizeForFont : MonoBehaviour {
    public tk2dTextMesh textMesh;
    public float originalRatio = 1.5f;
    // Use this for initialization
    void Awake() {
        if(textMesh == null) {
            textMesh = GetComponent<tk2dTextMesh>();
        }

        float curRatio = (float)Screen.width / (float)Screen.height;

        // For example, a 1920x1080 screen gives 1.778 / 1.5, about 1.185.
        float scaleFactor = curRatio / originalRatio;

        if(textMesh != null) {
            textMesh.scale = new Vector3(textMesh.scale.x * scaleFactor, textMesh.scale.y * scaleFactor, textMesh.scale.z * scaleFactor);
        }

    }
}
