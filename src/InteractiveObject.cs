/*
 * Reacts to a tap routed from GameMechanics according to three inspector switches: bounce the
 * rigidbody, add to the score, and play a sound, in that order. Any combination of the three may
 * be enabled.
 */
using UnityEngine;

public sealed class InteractiveObject : MonoBehaviour {
	[SerializeField]
	float bounceVelocity;
	[SerializeField]
	float sidewaysVelocity;
	
	[SerializeField]
	int scoreIncreaseAmount;
	
	[SerializeField]
	AudioClip soundToPlay;
	[SerializeField]
	bool randomizeSoundPitch;

	[SerializeField]
	bool isBounceOnInput;
	[SerializeField]
	bool isScoreIncreaser;
	[SerializeField]
	bool isSoundPlayer;

	public bool IsBounceOnInput {
		get {
			return isBounceOnInput;
		}
	}
	public bool IsScoreIncreaser {
		get {
			return isScoreIncreaser;
		}
	}
	internal bool IsSoundPlayer {
		get {
			return isSoundPlayer;
		}
	}
	
	internal void ProcessInteraction() {
		if (IsBounceOnInput) {
			BounceOnInput();
		}
		if (IsScoreIncreaser) {
			IncreaseScore();
		}
		if (IsSoundPlayer) {
			PlaySound();
		}
	}
	
	void BounceOnInput() {
		if (!rigidbody) {
			Debug.LogError("BounceOnInput objects won't work without a rigidbody", gameObject);
			return;
		}
		// Clearing the velocity first makes every bounce start from rest, so the upward kick is
		// the same however fast the object was falling.
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce(Vector3.up * bounceVelocity, ForceMode.VelocityChange);
		// The sideways push points from the tap point toward the object's position, is scaled by
		// sidewaysVelocity, and is applied at the tap point. Tapping left of centre therefore
		// pushes the object right and can add spin. It reads the hit stored by this frame's
		// GameInput raycast.
		rigidbody.AddForceAtPosition((transform.position - GameInput.Instance.InputHitInfo.point) * sidewaysVelocity, GameInput.Instance.InputHitInfo.point, ForceMode.VelocityChange);
		// insideUnitSphere has length at most 1, so this sets a random spin of up to 360 radians
		// per second.
		rigidbody.angularVelocity = Random.insideUnitSphere * 360f;
	}
	
	void IncreaseScore() {
		ScoreManager.Instance.ChangeScoreBy(scoreIncreaseAmount);
	}

	void PlaySound() {
		// With randomizing on, the pitch falls between 0.8 and 1.2; the clip plays at the world
		// origin, not at this object.
		UtilityMethods.PlayClipAtPointExtra(soundToPlay, Vector3.zero, randomizeSoundPitch ? Random.Range(0.8f, 1.2f) : 1f);
	}
}
