/*
 * Detects a left mouse press in the current frame, casts a ray from the input camera through the
 * pointer, and reports the object hit on the accepted layers within 50 units. The hit is stored so
 * callers can read InputHitInfo after GetTappedObject returns, as InteractiveObject does for its
 * bounce point.
 */
using UnityEngine;

internal sealed class GameInput : MonoBehaviour {
	const float inputRaycastDistance = 50f;
	static GameInput instance;
	[SerializeField]
	Camera inputCamera;
	[SerializeField]
	LayerMask acceptedLayers;
	
	RaycastHit inputHitInfo;
	
	internal static GameInput Instance {
		get {
			if (instance != null) {
				return instance;
			}
			instance = FindObjectOfType(typeof(GameInput)) as GameInput;
			if (instance != null) {
				return instance;
			}
			GameObject systemSetupObject = new GameObject("GameInput");
			instance = systemSetupObject.AddComponent<GameInput>();
			return instance;
		}
	}
	
	internal Camera InputCamera {
		get {
			// With no camera assigned, the scene's main camera is used.
			return (inputCamera == null) ? Camera.main : inputCamera;
		}
		set {
			inputCamera = value;
		}
	}
	internal LayerMask AcceptedLayers {
		get {
			return acceptedLayers;
		}
		set {
			acceptedLayers = value;
		}
	}
	internal RaycastHit InputHitInfo {
		get {
			return inputHitInfo;
		}
	}
	
	bool IsAnyInput() {
		return Input.GetMouseButtonDown(0);
	}
	
	bool RaycastFromInput() {
		var rayFromInput = InputCamera.ScreenPointToRay(GetInputPosition());
		// Every cast overwrites inputHitInfo, a miss included.
		return Physics.Raycast(rayFromInput, out inputHitInfo, inputRaycastDistance, AcceptedLayers);
	}
	
	Vector2 GetInputPosition() {
		return Input.mousePosition;
	}
	
	/// <summary>
	/// Returns the hit collider's own GameObject, which may differ from the object holding the
	/// rigidbody.
	/// </summary>
	internal GameObject GetTappedObject() {
		if (!IsAnyInput()) {
			return null; // Nothing tapped
		}
		if (!RaycastFromInput()) {
			return null; // Nothing hit
		}
		else {
			return InputHitInfo.collider.gameObject; // We clicked something, return it
		}
	}
}
