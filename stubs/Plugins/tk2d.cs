/*
 * Stand-in for the tk2d plug-in (2D Toolkit): sprites with sprite ids by name, text meshes, and
 * the button that, pressed by the engine's click (mouse down with the raycast on its collider),
 * scales, shows its pressed sprite and sends its message to the target object. Nothing is drawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : ScriptableObject
{
	public List<string> spriteNames = new List<string>();
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>A name the collection lacks is added, so every sprite name has a stable id.</summary>
	public int GetSpriteIdByName(string name)
	{
		if (collection == null)
			collection = new tk2dSpriteCollectionData();
		int id = collection.spriteNames.IndexOf(name);
		if (id < 0)
		{
			collection.spriteNames.Add(name);
			id = collection.spriteNames.Count - 1;
		}
		return id;
	}

	/// <summary>
	/// Empty in this stub, so a new spriteId, color or scale never changes the mesh; tk2d's Build
	/// rebuilds the sprite's geometry from them.
	/// </summary>
	public void Build()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	Mesh spriteMesh;

	public Mesh mesh
	{
		get
		{
			if (spriteMesh == null)
				spriteMesh = new Mesh { vertices = new Vector3[4], uv = new Vector2[4], colors = new Color[4], triangles = new[] { 0, 3, 1, 2, 3, 0 } };
			return spriteMesh;
		}
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public TextAnchor anchor;

	/// <summary>What the last Commit showed.</summary>
	public string shownText { get; private set; }

	public void Commit()
	{
		shownText = text;
	}
}

public class tk2dButton : MonoBehaviour
{
	public Camera viewCamera;
	public string buttonDownSprite = "button_down";
	public string buttonUpSprite = "button_up";
	public string buttonPressedSprite = "button_up";
	protected int buttonDownSpriteId = -1, buttonUpSpriteId = -1, buttonPressedSpriteId = -1;
	public AudioClip buttonDownSound;
	public AudioClip buttonUpSound;
	public AudioClip buttonPressedSound;
	public GameObject targetObject;
	public string messageName = "";
	public float targetScale = 1.1f;
	public float scaleTime = 0.05f;
	public float pressedWaitTime = 0.3f;
	protected tk2dBaseSprite sprite;
	protected bool buttonDown;

	/// <summary>Raised when a click lands on this button.</summary>
	public event System.Action ClickHappendForThisObject;

	public string ButtonUpSprite
	{
		get { return buttonUpSprite; }
		set
		{
			buttonUpSprite = value;
			if (sprite != null)
				buttonUpSpriteId = sprite.GetSpriteIdByName(value);
		}
	}

	protected virtual void Awake()
	{
		sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			buttonDownSpriteId = sprite.GetSpriteIdByName(buttonDownSprite);
			buttonUpSpriteId = sprite.GetSpriteIdByName(buttonUpSprite);
			buttonPressedSpriteId = sprite.GetSpriteIdByName(buttonPressedSprite);
		}
	}

	protected virtual void Start()
	{
		if (viewCamera == null)
			viewCamera = Camera.main;
	}

	protected virtual void Update()
	{
		// Only the mouse button is checked here; tk2d's own button also reads touches on phones.
		if (!buttonDown && Input.GetMouseButtonDown(0))
		{
			Ray ray = viewCamera != null ? viewCamera.ScreenPointToRay(Input.mousePosition) : new Ray();
			RaycastHit hitInfo;
			if (collider != null && collider.Raycast(ray, out hitInfo, 1e+08f))
				StartCoroutine(coHandleButtonPress());
		}
	}

	protected void PlaySound(AudioClip source)
	{
		if (audio != null && source != null)
			audio.PlayOneShot(source);
	}

	protected virtual IEnumerator coScale(Vector3 defaultScale, float startScale, float endScale)
	{
		float s = 0f;
		while (s < scaleTime)
		{
			transform.localScale = defaultScale * Mathf.Lerp(startScale, endScale, Mathf.Clamp01(s / scaleTime));
			s += Time.deltaTime;
			yield return 0;
		}
		transform.localScale = defaultScale * endScale;
	}

	protected virtual IEnumerator coHandleButtonPress()
	{
		buttonDown = true;
		if (ClickHappendForThisObject != null)
			ClickHappendForThisObject();
		bool buttonPressed = true;
		Vector3 defaultScale = transform.localScale;
		yield return StartCoroutine(coScale(defaultScale, 1f, targetScale));
		PlaySound(buttonDownSound);
		SetSpriteId(buttonDownSpriteId);
		while (Input.GetMouseButton(0))
		{
			RaycastHit hitInfo;
			bool colliderHit = collider.Raycast(new Ray(), out hitInfo, 1e+08f);
			if (buttonPressed != colliderHit)
			{
				yield return StartCoroutine(coScale(defaultScale, colliderHit ? 1f : targetScale, colliderHit ? targetScale : 1f));
				SetSpriteId(colliderHit ? buttonDownSpriteId : buttonUpSpriteId);
				buttonPressed = colliderHit;
			}
			yield return 0;
		}
		if (buttonPressed)
		{
			yield return StartCoroutine(coScale(defaultScale, targetScale, 1f));
			PlaySound(buttonPressedSound);
			SetSpriteId(buttonPressedSpriteId);
			if (targetObject != null && messageName != "")
				targetObject.SendMessage(messageName);
			yield return new WaitForSeconds(pressedWaitTime);
			SetSpriteId(buttonUpSpriteId);
		}
		buttonDown = false;
	}

	void SetSpriteId(int id)
	{
		if (sprite != null && id >= 0)
			sprite.spriteId = id;
	}
}
