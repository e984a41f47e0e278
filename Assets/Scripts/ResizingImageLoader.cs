/*
 * Shows a texture from the Effects bundle on this object's renderer. The object can be
 * repositioned and resized from per-image tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResizingImageLoader : MonoBehaviour {
	public Vector2 defaultSize;
	public List<string> keys;
	public List<Vector2> resizeValues;
	public List<Vector2> positionValues;
	
	public void LoadImage(string path){
		// The keys, positionValues and resizeValues lists are parallel by index. A resize value of
		// (20, 15) gives a scale of (2, 1, 1.5). Unknown paths keep the current transform.
		if(keys.Contains(path)){
			int loc = keys.IndexOf(path);
			transform.position = new Vector3(positionValues[loc].x, positionValues[loc].y, transform.position.z);
			transform.localScale = new Vector3(resizeValues[loc].x/10.0f, 1.0f, resizeValues[loc].y/10.0f);
		}
		
		LoadImageWithoutChangingSize(path);
	}
	
	public void LoadImageWithFixedSize(string path){
		// The defaultSize value becomes the scale directly, without the division by 10.
		transform.localScale = new Vector3(defaultSize.x, 1.0f, defaultSize.y);
		
		LoadImageWithoutChangingSize(path);
	}
	
	public void LoadImageWithoutChangingSize(string path){
		Texture2D tex = BundleLoader.Instance.LoadResource<Texture2D>("Effects", path);
		
		transform.renderer.material.SetTexture("_MainTex", tex);
	}
}
