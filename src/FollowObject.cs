/*
 * Each frame places this object at the target's position plus a fixed offset, copying position
 * only and not rotation; Target and Offset can be changed at runtime.
 */
using UnityEngine;

internal sealed class FollowObject : MonoBehaviour {
	[SerializeField]
	Transform target;
	[SerializeField]
	Vector3 offset;
	
	internal Transform Target {
		get {
			return target;
		}
		set {
			target = value;
		}
	}
	internal Vector3 Offset {
		get {
			return offset;
		}
		set {
			offset = value;
		}
	}
	
	void Update () {
		UpdatePosition();
	}
	
	void UpdatePosition() {
		transform.position = target.position + offset;
	}
}
