/*
 * Shows a fill level from 0 to 1 on a tk2dSprite by cropping its mesh UVs along one axis and
 * scaling and moving the object to match. InitUVSystem runs once, from Start or from the first
 * SetValue, and records the original UVs and the two distinct edge coordinates on that axis.
 * SetValue maps the fill onto those edges, and SetValueByPercent and the timed coroutine both go
 * through it.
 */
using System.Collections;
using UnityEngine;

public class GaugeSprite : MonoBehaviour {
	/// <summary>
	/// Local x positions used at fill 1 and fill 0; SetValue lerps between them.
	/// </summary>
	public float xFor1;

	public float xFor0;

	private float currentValue;

	public float originalValue;

	private Vector2[] uvsOriginal;

	public bool verticalMode;

	/// <summary>
	/// Edge coordinates found in the original UVs: bigger is the far edge that moves, smaller is
	/// the near edge.
	/// </summary>
	private float biggerOriginalValue = float.MinValue;

	private float smallerOriginalValue = float.MaxValue;

	private Mesh tkSpriteMesh;

	/// <summary>
	/// Last percent applied; it starts at -1 so the first valid SetValueByPercent always applies.
	/// </summary>
	private int previousPercent = -1;

	private tk2dSprite sprite;

	private bool isInited;

	public float CurrentValue {
		get	{
			return currentValue;
		}
	}

	private void Start() {
		InitUVSystem ();
	}

	private void InitUVSystem() {
		if (isInited) {
			return;
		}
		
		isInited = true;

		sprite = gameObject.GetComponent<tk2dSprite>();
		var baseMesh = sprite.mesh;
		uvsOriginal = baseMesh.uv;
		
		// For a quad with U values 0.2, 0.8, 0.8, 0.2: the first sets bigger to 0.2, the second
		// moves 0.2 into smaller and sets bigger to 0.8, the third changes nothing and the fourth
		// sets smaller to 0.2 again.
		for (int i = 0; i < baseMesh.uv.Length; i++) {
			if (verticalMode) {
				if (biggerOriginalValue < baseMesh.uv[i].y) {
					smallerOriginalValue = biggerOriginalValue;
					biggerOriginalValue = baseMesh.uv[i].y;
				}
				else if (biggerOriginalValue != baseMesh.uv[i].y) {
					smallerOriginalValue = baseMesh.uv[i].y;
				}
			}
			else {
				if (biggerOriginalValue < baseMesh.uv[i].x) {
					smallerOriginalValue = biggerOriginalValue;
					biggerOriginalValue = baseMesh.uv[i].x;	
				}
				else if (biggerOriginalValue != baseMesh.uv[i].x) {
					smallerOriginalValue = baseMesh.uv[i].x;
				}
			}
		}

		SetValue(originalValue);
	}

	public void SetValueWithDuration(float valueToSet, float duration, bool shouldSimulateEaseOut) {
		StartCoroutine(SetValueWithDurationCoroutine(valueToSet, duration, shouldSimulateEaseOut));
	}

	/// <summary>
	/// With easeout, each frame lerps from the current value toward the target by the elapsed
	/// fraction, so the steps shrink near the end. Otherwise it lerps linearly from the starting
	/// value. The target is set exactly once the loop ends, even for a duration of zero.
	/// </summary>
	private IEnumerator SetValueWithDurationCoroutine (float valueToSet, float duration, bool easeout)
	{
		float passed = 0.0f;

		float originalValue = this.currentValue;

		while (passed < duration) {
			if (easeout) {
				SetValue(Mathf.Lerp(this.currentValue, valueToSet, passed / duration));
			}
			else {
				SetValue(Mathf.Lerp(originalValue, valueToSet, passed / duration));
			}
			// Waits one frame before adding that frame's delta time.
			yield return 1;
			passed += Time.deltaTime;
		}

		SetValue(valueToSet);
	}

	/// <summary>
	/// Clamps the value to 0..1 and rebuilds the UVs from the recorded original layout.
	/// </summary>
	public void SetValue(float valueToSet) {
		InitUVSystem();
		valueToSet = Mathf.Clamp(valueToSet, 0.0f, 1.0f);
		this.currentValue = valueToSet;

		this.tkSpriteMesh = base.gameObject.GetComponent<tk2dSprite>().mesh;
		
		Vector2[] uvs = new Vector2[tkSpriteMesh.uv.Length];
		for (int i = 0; i < this.tkSpriteMesh.uv.Length; i++) {
			if (verticalMode) {
				if (uvsOriginal[i].y != biggerOriginalValue) {
					uvs[i] = new Vector2 (this.tkSpriteMesh.uv[i].x, smallerOriginalValue);
				}
				else {
					uvs[i] = new Vector2 (this.tkSpriteMesh.uv[i].x, (biggerOriginalValue - smallerOriginalValue) * valueToSet + smallerOriginalValue);
				}
			}
			else {
				if (uvsOriginal[i].x != biggerOriginalValue) {
					uvs[i] = new Vector2 (smallerOriginalValue, this.tkSpriteMesh.uv[i].y);
				}
				else {
					// Vertices on the far edge move to smaller + (bigger - smaller) * value, and
					// the rest are pinned to the near edge; with edges 0.2 and 0.8 and value 0.5,
					// the far U becomes 0.5.
					uvs[i] = new Vector2 ((biggerOriginalValue - smallerOriginalValue) * valueToSet + smallerOriginalValue, this.tkSpriteMesh.uv[i].y);
				}
			}
		}

		this.tkSpriteMesh.uv = uvs;

		// The x scale equals the fill, so the cropped texture is not stretched, and the x position
		// lerps from xFor0 to xFor1.
		base.gameObject.transform.localScale = new Vector3 (valueToSet, base.gameObject.transform.localScale.y, base.gameObject.transform.localScale.z);
		base.gameObject.transform.localPosition = new Vector3 (Mathf.Lerp (this.xFor0, this.xFor1, valueToSet), base.gameObject.transform.localPosition.y, base.gameObject.transform.localPosition.z);
	}

	/// <summary>
	/// Percents outside 0..100 are ignored, and repeating the last percent skips the rebuild; 50
	/// becomes 0.5.
	/// </summary>
	public void SetValueByPercent(int valuePercent) {
		if (valuePercent < 0 || valuePercent > 100) {
			return;
		}
		
		if (valuePercent != this.previousPercent) {
			float valueToSet = (float)valuePercent / 100.0f;
			SetValue(valueToSet);
			this.previousPercent = valuePercent;
		}
	}

	/// <summary>
	/// Tints the sprite with a fixed color; sprite is only set once InitUVSystem has run.
	/// </summary>
	public void ChangeGaugeState () {
		this.sprite.color = new Color (45.0f / 255.0f, 135.0f / 255.0f, 15.0f / 255.0f, 1.0f);
	}

	public void ChangeGaugeNormal () {
		this.sprite.color = new Color (156.0f / 255.0f, 33.0f / 255.0f, 0.0f / 255.0f, 1.0f);
	}
}
