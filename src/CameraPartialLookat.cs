/*
 * Each frame the camera turns gradually toward an aim point built from the target's X and Y, each
 * scaled by its follow-integrity factor, so it tracks the target only partly. Instance returns the
 * scene's component or creates a new object carrying one.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
internal sealed class CameraPartialLookat : MonoBehaviour {
	static CameraPartialLookat instance;
	[SerializeField]
	Transform target;
	[SerializeField]
	float focusSpeed;
	
	[SerializeField]
	bool followOnX;
	[SerializeField]
	bool followOnY;
	
	[SerializeField, Range(0, 1)]
	float followIntegrityOnX;
    [Range(0, 1)]
	[SerializeField]
	float followIntegrityOnY;
	
	internal static CameraPartialLookat Instance {
		get {
			if (instance != null) {
				return instance;
			}
			instance = FindObjectOfType(typeof(CameraPartialLookat)) as CameraPartialLookat;
			if (instance != null) {
				return instance;
			}
			GameObject systemSetupObject = new GameObject("CameraPartialLookat");
			instance = systemSetupObject.AddComponent<CameraPartialLookat>();
			return instance;
		}
	}
	
	// Update is called once per frame
	void Update () {
		LookAtTarget();
	}
	
	void LookAtTarget() {
		// The aim point has Z of zero and scaled X and Y; for example, a target at x=4 with X
		// integrity 0.5 is aimed at as x=2. The camera position is then subtracted to get a
		// direction.
		var targetDirection = new Vector3(target.position.x * followIntegrityOnX, target.position.y * followIntegrityOnY) - transform.position;
		
		// Turning an axis off removes that component from the direction, so the camera does not
		// turn toward the target along it.
		if (!followOnX) {
			targetDirection.x = 0;
		}
		if (!followOnY) {
			targetDirection.y = 0;
		}
		
		var targetRotation = Quaternion.LookRotation(targetDirection);
		// Slerp with focusSpeed times frame time covers a fraction of the remaining angle each
		// frame, so turning slows near the target; a product of 1 or more snaps straight to it.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, focusSpeed * Time.deltaTime);
	}
}
