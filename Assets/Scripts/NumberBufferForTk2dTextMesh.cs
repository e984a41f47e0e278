/*
 * Keeps a number for the tk2d text mesh on the same object: setting IntValue shows it, and
 * SetString shows any text while the number stays as it was.
 */
using UnityEngine;

public class NumberBufferForTk2dTextMesh : MonoBehaviour {
	int intValue;
	tk2dTextMesh textMesh;

	public int IntValue{
		get{ return intValue; }
		set{
			intValue = value;
			SetString(value.ToString());
		}
	}

	public void SetString(string text){
		if(textMesh == null){
			textMesh = GetComponent<tk2dTextMesh>();
		}
		textMesh.text = text;
		textMesh.Commit();
	}
}
