/*
 * Builds the game's scene and then drives it as the engine would: Main prints the starting screen,
 * then passes each line of standard input to Step, which sets that frame's input, runs the frames
 * and prints the screen, until input ends. LoadScene creates the objects and sets each script's
 * private fields through Add before Engine.Play wakes the behaviours, so Awake and OnEnable
 * already see those values. Step and Show find objects again by the names given here, such as
 * Ball, Shadow and the label names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: lays out the game's scene, then runs a frame for each input line and prints what the screen
/// shows.
/// </summary>
internal static class Player {
	static void Main() {
		LoadScene();
		Console.WriteLine(Show());
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine(Step(line));
		}
	}

	/// <summary>
	/// The scene, as Unity's loader would set it up from the scene file: the fields first, then play.
	/// </summary>
	internal static void LoadScene() {
		// Tests call LoadScene more than once and the engine's object list is static, so the old
		// scene must go first or Find would return its objects.
		Engine.Clear();
		(Screen.width, Screen.height) = (480, 800);
		Input.deviceOrientation = DeviceOrientation.Portrait;

		var camera = new GameObject("Main Camera", typeof(Camera));
		camera.transform.position = new Vector3(0, 0, -10);
		var ball = new GameObject("Ball", typeof(SphereCollider), typeof(Rigidbody)) { layer = 8 };
		Add<CameraPartialLookat>(camera, "target", ball.transform, "focusSpeed", 2f, "followOnX", true, "followOnY", true, "followIntegrityOnX", 0.5f, "followIntegrityOnY", 0.5f);
		Add<InteractiveObject>(ball, "bounceVelocity", 8f, "sidewaysVelocity", 2f, "scoreIncreaseAmount", 1, "soundToPlay", new AudioClip { name = "Bounce", length = 0.5f }, "randomizeSoundPitch", true, "isBounceOnInput", true, "isScoreIncreaser", true, "isSoundPlayer", true);
		Add<BallCollisionBehaviour>(ball, "collisionSound", new AudioClip { name = "Hit", length = 0.3f });

		var floor = new GameObject("Floor", typeof(BoxCollider));
		floor.transform.position = new Vector3(0, -5.5f, 0);
		floor.GetComponent<BoxCollider>().size = new Vector3(20, 1, 10);
		Add<ObjectCollisionProperties>(floor, "collisionProperty", ObjectCollisionProperties.CollisionProperties.ResetScore);
		Add<FollowObject>(new GameObject("Shadow"), "target", ball.transform, "offset", new Vector3(0, -0.6f, 0));

		var title = Label("Title", "[Title]", 0.5f, 0.7f, true);
		var start = Label("Start", "Tap to start", 0.5f, 0.4f, true);
		var score = Label("Score", TextBasedData.ScoreLabelPrefix + 0, 0.1f, 0.95f, false);
		var highestScore = Label("Hi-Score", null, 0.9f, 0.95f, false);

		var game = new GameObject("Game");
		Add<GameSceneInitializer>(game, "titleLabel", title, "startLabel", start);
		Add<ScoreManager>(game, "scoreLabel", score, "highestScoreLabel", highestScore);
		Add<GameMechanics>(game);
		// Bits 0 and 8 make a mask of 257, which covers the ball on layer 8 and the floor, left on
		// the default layer 0.
		Add<GameInput>(game, "inputCamera", camera.GetComponent<Camera>(), "acceptedLayers", (LayerMask)(1 << 0 | 1 << 8));
		Engine.Play();
	}

	static TextMesh Label(string name, string text, float x, float y, bool runOnce) {
		var label = new GameObject(name, typeof(TextMesh));
		var mesh = label.GetComponent<TextMesh>();
		mesh.text = text;
		Add<ViewportAnchor>(label, "viewportX", x, "viewportY", y, "depth", 10f, "runOnce", runOnce);
		return mesh;
	}

	// Sets a script's serialized fields by name, as the loader does.
	static void Add<T>(GameObject gameObject, params object[] fields) where T : Component {
		var component = gameObject.AddComponent<T>();
		for (var i = 0; i < fields.Length; i += 2) {
			// Fields come in name, value pairs. A name that is not a non-public instance field of
			// T makes GetField return null and SetValue throw, and an odd count throws on fields[i
			// + 1].
			typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
		}
	}

	/// <summary>
	/// Sets the input that a line gives, runs its frames and tells what the screen shows then.
	/// </summary>
	internal static string Step(string line) {
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
			// An empty or blank line has no first word and only runs a frame.
			case null:
				break;
			case "key":
				Input.keyDown = true;
				break;
			// Screen pixels, with y counted up from the bottom. A tap lasts one frame, because
			// Frame clears the press afterwards.
			case "tap" when words.Length == 3 && float.TryParse(words[1], out var x) && float.TryParse(words[2], out var y):
				Input.mousePosition = new Vector3(x, y);
				Input.mouseButtonDown = true;
				break;
			case "turn" when words.Length == 2 && Enum.TryParse<DeviceOrientation>(words[1], out var orientation):
				Input.deviceOrientation = orientation;
				// Other orientations, such as FaceUp, change the orientation but keep the screen
				// size.
				if (orientation is DeviceOrientation.LandscapeLeft or DeviceOrientation.LandscapeRight) {
					(Screen.width, Screen.height) = (800, 480);
				}
				else if (orientation is DeviceOrientation.Portrait or DeviceOrientation.PortraitUpsideDown) {
					(Screen.width, Screen.height) = (480, 800);
				}
				break;
			case "hit" when GameObject.Find(string.Join(' ', words.Skip(1)))?.GetComponent<Collider>() is Collider other:
				GameObject.Find("Ball").SendMessage("OnCollisionEnter", new Collision { collider = other });
				break;
			// Runs round(seconds / 0.02) frames in all, and at least one: wait 1 runs 49 here and
			// the 50th below.
			case "wait" when words.Length == 2 && float.TryParse(words[1], out var seconds):
				// The last of these frames runs below.
				for (var i = 1; i < MathF.Round(seconds / Time.deltaTime); i++) {
					Engine.Frame();
				}
				break;
			default:
				// An unknown command returns without running a frame.
				return "unknown: " + line;
		}
		Engine.Frame();
		return Show();
	}

	static string Show() {
		var shown = new List<string>();
		foreach (TextMesh label in Object.FindObjectsOfType(typeof(TextMesh))) {
			// Labels hidden through their renderer are left out, which is how the title and game
			// screens differ in the output.
			if (label.renderer.enabled) {
				shown.Add(label.text);
			}
		}
		var ball = GameObject.Find("Ball");
		shown.Add($"ball {ball.transform.position} moving {ball.GetComponent<Rigidbody>().velocity}");
		var camera = Camera.main.transform;
		shown.Add($"camera {camera.rotation}");
		shown.Add($"shadow {GameObject.Find("Shadow").transform.position}");
		foreach (AudioSource sound in Object.FindObjectsOfType(typeof(AudioSource))) {
			if (sound.isPlaying) {
				shown.Add($"sound {sound.clip.name} pitch {sound.pitch:F2}");
			}
		}
		// Only box colliders parented to the camera are listed, which leaves out the floor.
		foreach (BoxCollider wall in Object.FindObjectsOfType(typeof(BoxCollider))) {
			if (wall.transform.parent == camera) {
				shown.Add($"{wall.name} {wall.transform.position} size {wall.size}");
			}
		}
		return string.Join(" | ", shown);
	}
}
