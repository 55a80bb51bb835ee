/*
 * Each frame asks GameInput for a tapped object and, if there is one, hands the tap to the
 * InteractiveObject on that same GameObject, which decides what the tap does. A tapped object
 * without one only logs a warning.
 */
using UnityEngine;

internal sealed class GameMechanics : MonoBehaviour {
	static GameMechanics instance;
	
	internal static GameMechanics Instance {
		get {
			if (instance != null) {
				return instance;
			}
			instance = FindObjectOfType(typeof(GameMechanics)) as GameMechanics;
			if (instance != null) {
				return instance;
			}
			GameObject systemSetupObject = new GameObject("GameMechanics");
			instance = systemSetupObject.AddComponent<GameMechanics>();
			return instance;
		}
	}
	
	void Update () {
		UpdateInputInteractions();
	}
	
	void UpdateInputInteractions() {
		var tappedObject = GameInput.Instance.GetTappedObject();
		if (tappedObject == null) {
			return;
		}
		// GetComponent looks only on the hit object itself, so an InteractiveObject on a parent or
		// child of the clicked collider is not found.
		var tappedObjectInteractiveScript = tappedObject.GetComponent<InteractiveObject>();
		if (tappedObjectInteractiveScript == null) {
			Debug.LogWarning("There is no InteractiveObject script found on the clicked object, can't interact. If this object is not meant for interaction, omit it from the input using the Accepted Layers Layermask using the GameInput inspector", tappedObject);
			return;
		}
		tappedObjectInteractiveScript.ProcessInteraction();
	}
}
