using UnityEngine;
using System.Collections.Generic;

// there are various kinds of data to be shown during the game

public class NotificationDataCache : MonoBehaviour {
	public List<string> data;
	
	// Use this for initialization
	private void Start () {
		
	}
	
	// Update is called once per frame
	private void Update () {
		
	}
}
