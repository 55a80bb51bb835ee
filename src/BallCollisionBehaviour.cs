/*
 * On every collision the ball plays its sound at a random pitch between 0.8 and 1.2. If the struck
 * collider or one of its children carries ObjectCollisionProperties with ResetScore, the current
 * score is set back to zero.
 */
using UnityEngine;

internal sealed class BallCollisionBehaviour : MonoBehaviour {
	[SerializeField]
	AudioClip collisionSound;
	
	void ProcessReactionBasedOnProperties(ObjectCollisionProperties.CollisionProperties collisionProperty) {
		switch (collisionProperty) {
			case ObjectCollisionProperties.CollisionProperties.ResetScore:
				ScoreManager.Instance.ResetCurrentScore();
				break;
		}
	}
	
	void OnCollisionEnter(Collision col) {
		UtilityMethods.PlayClipAtPointExtra(collisionSound, Vector3.zero, Random.Range(0.8f, 1.2f));
		var collisionPropertyComponent = col.collider.GetComponentInChildren<ObjectCollisionProperties>();
		// A collider without a properties component still plays the sound but changes nothing
		// else.
		if (!collisionPropertyComponent) {
			return;
		}
		ProcessReactionBasedOnProperties(collisionPropertyComponent.CollisionProperty);
		
	}
}
