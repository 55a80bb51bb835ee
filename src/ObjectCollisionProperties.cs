/*
 * Tags an object with the collision property that BallCollisionBehaviour reads when the ball hits
 * it; ResetScore is the only value.
 */
using UnityEngine;

internal sealed class ObjectCollisionProperties : MonoBehaviour {
	internal enum CollisionProperties {
		ResetScore = 0,
	}
	
	[SerializeField]
	CollisionProperties collisionProperty;
	
	internal CollisionProperties CollisionProperty {
		get {
			return collisionProperty;
		}
	}
}
