/*
 * Places this object at a fixed viewport position of the GUI camera, or the main camera, at a set
 * distance in front of it. This runs on Awake and then every frame unless runOnce is set.
 */
using UnityEngine;

internal sealed class ViewportAnchor : MonoBehaviour {
	[SerializeField, Range(0, 1)]
	float viewportX;
	
	[SerializeField, Range(0, 1)]
	float viewportY;
	
	[SerializeField, Range(0, 50)]
	float depth;
	
	[SerializeField]
	bool runOnce;
	
	[SerializeField]
	Camera guiCamera;
	
	internal Camera GUICamera {
		get {
			return (guiCamera == null) ? Camera.main : guiCamera;
		}
	}
	
	// Use this for initialization
	void Awake () {
		SetPosition();
	}
	
	// Update is called once per frame
	void Update () {
		if (runOnce) {
			return;
		}
		SetPosition();
	}
	
	void SetPosition() {
		// Viewport X and Y run from 0 to 1 starting at the bottom left, and depth is the distance
		// from the camera; for example, (0.5, 1, 10) puts the object at top centre, ten units
		// away.
		var viewportTransformed = new Vector3(viewportX, viewportY, depth);
		transform.position = GUICamera.ViewportToWorldPoint(viewportTransformed);
	}
}
