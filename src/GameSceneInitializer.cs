/*
 * Starts in title mode, builds invisible box colliders along the left, right and top edges of the
 * main camera's view, and hides the score labels. The first key or mouse press hides the title and
 * start labels, shows the score labels and switches to game mode for good. When the device
 * orientation changes to a landscape or portrait value, the edge colliders are destroyed and
 * rebuilt to fit the new screen shape. The bottom edge has no collider.
 */
using UnityEngine;

internal sealed class GameSceneInitializer : MonoBehaviour {
	/// <summary>
	/// Title is the default value, so a new component starts in title mode.
	/// </summary>
	internal enum GameModes {
		Title = 0,
		Game,
	}
	
	/// <summary>
	/// World positions of the four view corners at the camera's distance along Z, filled by
	/// GetViewportCornerWorldPositions.
	/// </summary>
	internal struct ViewportCornerWorldPositions {
		internal Vector3 topLeft;
		internal Vector3 topRight;
		internal Vector3 bottomRight;
		internal Vector3 bottomLeft;
	}
	
	static GameSceneInitializer instance;

	GameModes currentGameMode;
	
	/// <summary>
	/// The orientation the colliders were last built for, compared each frame to detect a change.
	/// </summary>
	DeviceOrientation currentOrientation;
	
	/// <summary>
	/// Kept so that a rebuild can destroy the previous colliders before creating new ones.
	/// </summary>
	GameObject screenLeftColliderObject;
	GameObject screenRightColliderObject;
	GameObject screenTopColliderObject;
	
	[SerializeField]
	TextMesh titleLabel;
	[SerializeField]
	TextMesh startLabel;
	
	internal static GameSceneInitializer Instance {
		get {
			if (instance != null) {
				return instance;
			}
			instance = FindObjectOfType(typeof(GameSceneInitializer)) as GameSceneInitializer;
			if (instance != null) {
				return instance;
			}
			GameObject systemSetupObject = new GameObject("GameSceneInitializer");
			instance = systemSetupObject.AddComponent<GameSceneInitializer>();
			return instance;
		}
	}
	
	internal TextMesh TitleLabel {
		get {
			return titleLabel;
		}
	}
	internal TextMesh StartLabel {
		get {
			return startLabel;
		}
	}
	
	void Awake () {
		// Recording the starting orientation stops the first Update from rebuilding the colliders
		// built just below.
		currentOrientation = Input.deviceOrientation;
		
		InitializeSceneBoundaryColliders();
		// The score labels stay hidden until UpdateGameModes leaves the title screen.
		ScoreManager.Instance.ToggleScoreGUI(false);
	}
	
	void Update () {
		UpdateGameModes();
		ReinitializeOnOrientationChange();
	}
	
	void UpdateGameModes() {
		if (currentGameMode == GameModes.Game) {
			return;
		}
		// Input.anyKey is also true for mouse buttons, so a click on the title screen starts the
		// game.
		if (Input.anyKey) {
			TitleLabel.renderer.enabled = false;
			StartLabel.renderer.enabled = false;
			
			ScoreManager.Instance.ToggleScoreGUI(true);
			
			currentGameMode = GameModes.Game;
		}
	}
	
	void InitializeSceneBoundaryColliders() {
		// Destroy takes effect at the end of the frame, so old and new colliders exist together
		// briefly during a rebuild.
		if (screenLeftColliderObject) {
			Destroy(screenLeftColliderObject);
		}
		if (screenRightColliderObject) {
			Destroy(screenRightColliderObject);
		}
		if (screenTopColliderObject) {
			Destroy(screenTopColliderObject);
		}
		
		// Get viewport world positions relative to camera depth
		ViewportCornerWorldPositions viewportPositions;
		GetViewportCornerWorldPositions(out viewportPositions, Camera.main);
		
		// Build the boundaries
		screenLeftColliderObject = new GameObject("Left Collider", typeof(BoxCollider)) { isStatic = true };
		// Each side collider sits at its edge's X, halfway between top and bottom; the top
		// collider sits at the top edge's Y, halfway between left and right.
		screenLeftColliderObject.transform.position = new Vector3(viewportPositions.topLeft.x, (viewportPositions.topLeft.y + viewportPositions.bottomLeft.y) / 2, viewportPositions.topLeft.z);
		
		screenRightColliderObject = new GameObject("Right Collider", typeof(BoxCollider)) { isStatic = true };
		screenRightColliderObject.transform.position = new Vector3(viewportPositions.topRight.x, (viewportPositions.topRight.y + viewportPositions.bottomRight.y) / 2, viewportPositions.topRight.z);
		
		screenTopColliderObject = new GameObject("Top Collider", typeof(BoxCollider)) { isStatic = true };
		screenTopColliderObject.transform.position = new Vector3((viewportPositions.topLeft.x + viewportPositions.topRight.x) / 2, viewportPositions.topLeft.y, viewportPositions.topLeft.z);
		
		var worldHeight = viewportPositions.topLeft - viewportPositions.bottomLeft;
		// Width is taken as left minus right, so its X comes out negative; for example, corners at
		// x=-5 and x=5 give -10.
		var worldWidth = viewportPositions.topLeft - viewportPositions.topRight;
		// The side walls are 0.1 units thick and span the full view height. All three walls are 10
		// units deep, reaching 5 units either side of the corner plane in Z.
		var sideBorderSize = new Vector3(0.1f, worldHeight.y, 10f);
		var topBorderSize = new Vector3(worldWidth.x, 0.1f, 10f);
		
		var leftColliderCollider = screenLeftColliderObject.GetComponent<BoxCollider>();
		leftColliderCollider.size = sideBorderSize;
		var rightColliderCollider = screenRightColliderObject.GetComponent<BoxCollider>();
		rightColliderCollider.size = sideBorderSize;
		var topColliderCollider = screenTopColliderObject.GetComponent<BoxCollider>();
		topColliderCollider.size = topBorderSize;
		
		// Make the colliders move along with the parent camera, so they don't need further re-initialization
		screenLeftColliderObject.transform.parent = Camera.main.transform;
		screenRightColliderObject.transform.parent = Camera.main.transform;
		screenTopColliderObject.transform.parent = Camera.main.transform;
	}
	
	void GetViewportCornerWorldPositions(out ViewportCornerWorldPositions positions, Camera cam) {
		var cameraZ = Mathf.Abs(cam.transform.position.z); // We need to offset the position on the same axis the camera is facing, since this translates crazy otherwise ;)
		
		// For a camera at z=-10 facing along Z, cameraZ is 10, so the corners land on the z=0
		// plane.
		positions.topLeft = cam.ViewportToWorldPoint(new Vector3(0, 1, cameraZ));
		positions.topRight = cam.ViewportToWorldPoint(new Vector3(1, 1, cameraZ));
		positions.bottomRight = cam.ViewportToWorldPoint(new Vector3(1, 0, cameraZ));
		positions.bottomLeft = cam.ViewportToWorldPoint(new Vector3(0, 0, cameraZ));
	}
	
	void ReinitializeOnOrientationChange() {
		if (Input.deviceOrientation == currentOrientation) {
			return;
		}
		// Orientations such as FaceUp, FaceDown or Unknown rebuild nothing but are still recorded
		// below, so a later return to landscape or portrait counts as a change and triggers a
		// rebuild.
		switch (Input.deviceOrientation) {
		case DeviceOrientation.LandscapeLeft:
		case DeviceOrientation.LandscapeRight:
			InitializeSceneBoundaryColliders();
			break;
		case DeviceOrientation.Portrait:
		case DeviceOrientation.PortraitUpsideDown:
			InitializeSceneBoundaryColliders();
			break;
		}
		currentOrientation = Input.deviceOrientation;
	}
}
