/*
 * Checks the game end to end through Player.Step, then reads labels, components and the captured
 * error log. The constructor gives each test a new prefs file and reroutes the error stream before
 * loading the scene, so no saved best score or earlier warning carries over.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using N = System.Numerics;
using Object = UnityEngine.Object;

/// <summary>
/// Loads the player's own scene and drives it a line at a time, as the player does. The engine stand-in is static, so
/// the tests share one class and run one at a time.
/// </summary>
public sealed class GameTests {
	readonly StringWriter log = new();

	public GameTests() {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		Console.SetError(log);
		Player.LoadScene();
	}

	static GameObject Find(string name) => GameObject.Find(name);
	static string Text(string label) => Find(label).GetComponent<TextMesh>().text;
	static bool Shown(string label) => Find(label).GetComponent<Renderer>().enabled;
	static void Near(Vector3 expected, Vector3 actual) => Assert.True(N.Vector3.Distance(expected, actual) < 0.001f, $"expected {expected}, got {actual}");

	static void AssertTitleShown(bool shown) {
		Assert.Equal(shown, Shown("Title"));
		Assert.Equal(shown, Shown("Start"));
		Assert.Equal(!shown, Shown("Score"));
		Assert.Equal(!shown, Shown("Hi-Score"));
	}

	[Fact]
	public void AnyKeyLeavesTheTitleForTheGame() {
		// One key press leaves the title, and the empty line checks that the game screen stays
		// once the press is cleared.
		AssertTitleShown(true);
		Player.Step("key");
		AssertTitleShown(false);
		Player.Step("");
		AssertTitleShown(false);
	}

	[Fact]
	public void WallsStandOnTheScreenEdgesAndAreRebuiltOnATurn() {
		// At 10 units a 60 degree view is 2 * 10 * tan(30 degrees) high.
		var (halfHeight, camera) = (10 * MathF.Tan(MathF.PI / 6), Camera.main.transform);
		// halfHeight is about 5.77, and the portrait aspect 480 / 800 = 0.6 gives a half width of
		// about 3.46, so the side walls stand at x ±3.46 in the plane z 0.
		Near(new Vector3(-halfHeight * 0.6f, 0, 0), Find("Left Collider").transform.position);
		Near(new Vector3(halfHeight * 0.6f, 0, 0), Find("Right Collider").transform.position);
		Near(new Vector3(0, halfHeight, 0), Find("Top Collider").transform.position);
		Near(new Vector3(0.1f, 2 * halfHeight, 10), Find("Left Collider").GetComponent<BoxCollider>().size);
		Near(new Vector3(-2 * halfHeight * 0.6f, 0.1f, 10), Find("Top Collider").GetComponent<BoxCollider>().size);
		Assert.True(Find("Right Collider").transform.parent == camera);

		Player.Step("turn LandscapeLeft");
		// In landscape the aspect is 800 / 480, so the half width grows to about 9.62.
		Near(new Vector3(halfHeight * 800 / 480, 0, 0), Find("Right Collider").transform.position);
		Near(new Vector3(-2 * halfHeight * 800 / 480, 0.1f, 10), Find("Top Collider").GetComponent<BoxCollider>().size);
		// Three walls and the floor, so no old walls are left behind.
		Assert.Equal(4, Object.FindObjectsOfType(typeof(BoxCollider)).Length);

		var left = Find("Left Collider");
		// FaceUp keeps the screen size, and the same live wall object must remain.
		Player.Step("turn FaceUp");
		Assert.True(left == Find("Left Collider"));
	}

	[Fact]
	public void TappingTheBallBouncesItScoresAndPlaysASound() {
		// 20 pixels right of the 240-pixel centre; the one gravity step is 9.81 * 0.02 = 0.196.
		Player.Step("tap 260 400");
		// Bounced straight up, pushed away from the tap point on its right, then one step of gravity.
		var tapPoint = GameInput.Instance.InputHitInfo.point;
		Assert.True(tapPoint.x > 0);
		Near(new Vector3(0, 8 - 9.81f * Time.deltaTime, 0) - tapPoint * 2, Find("Ball").GetComponent<Rigidbody>().velocity);
		Assert.Equal(TextBasedData.ScoreLabelPrefix + 1, Text("Score"));
		var sound = Find("Bounce").audio;
		Assert.True(sound.isPlaying && sound.pitch >= 0.8f && sound.pitch <= 1.2f);
	}

	[Fact]
	public void WithNoScoreManagerInTheSceneInstanceMakesOneThatKeepsTheScore() {
		// With no delay the manager is removed at once, so the score must go to one that Instance
		// makes.
		Object.Destroy(Object.FindObjectOfType(typeof(ScoreManager)));
		Player.Step("tap 240 400");
		Assert.Equal(1, ScoreManager.Instance.CurrentScore);
		Assert.Equal(1, ScoreManager.Instance.HighestScore);
		Assert.True(Find("Bounce").audio.isPlaying);
	}

	[Fact]
	public void TapsBesideTheBallChangeNothing() {
		// Pixel row 10 aims low enough to hit the floor, which is on an accepted layer but has no
		// InteractiveObject, so one warning names it.
		Player.Step("tap 240 10");
		Assert.Contains("no InteractiveObject script found on the clicked object", log.ToString());
		Assert.Contains("(Floor)", log.ToString());
		// Row 200 misses the ball and reaches floor height only past the floor's far end, so
		// nothing is logged.
		Player.Step("tap 240 200");
		Assert.Single(log.ToString().Split("Warning:"), s => s.Length > 0);
		Assert.Equal(TextBasedData.ScoreLabelPrefix + 0, Text("Score"));
		Assert.Null(Find("Bounce"));
	}

	[Fact]
	public void TheBestScoreIsShownSavedAndLoaded() {
		Player.Step("tap 240 400");
		Assert.Equal(TextBasedData.HighestScoreLabelPrefix + 1, Text("Hi-Score"));
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.HighestScoreKey, 0));

		// Reloading clears the scene but not the prefs file, so the best score comes back from it.
		Player.LoadScene();
		Assert.Equal(TextBasedData.HighestScoreLabelPrefix + 1, Text("Hi-Score"));
		// Equalling the best saves nothing.
		File.Delete(PlayerPrefs.path);
		Player.Step("tap 240 400");
		Assert.Equal(TextBasedData.ScoreLabelPrefix + 1, Text("Score"));
		Assert.False(File.Exists(PlayerPrefs.path));
	}

	[Fact]
	public void TheFloorResetsTheScoreAndAWallOnlySounds() {
		Player.Step("tap 240 400");
		// A wall hit keeps the score and plays the Hit clip; the floor, set to ResetScore in
		// LoadScene, then drops the score to 0 but leaves the best.
		Player.Step("hit Left Collider");
		Assert.Equal(TextBasedData.ScoreLabelPrefix + 1, Text("Score"));
		Assert.True(Find("Hit").audio.isPlaying);
		Player.Step("hit Floor");
		Assert.Equal(TextBasedData.ScoreLabelPrefix + 0, Text("Score"));
		Assert.Equal(TextBasedData.HighestScoreLabelPrefix + 1, Text("Hi-Score"));
	}

	[Fact]
	public void TheCameraTurnsPartOfTheWayTowardTheScaledBall() {
		Player.Step("tap 272 400");
		Player.Step("wait 1");
		var (camera, ball) = (Camera.main.transform, Find("Ball").transform.position);
		// The expected rotation is one slerp step of 2 * 0.02 = 0.04 toward the ball's position
		// halved in x and y, matching the camera's focus speed and follow integrity.
		var aim = Quaternion.LookRotation(new Vector3(ball.x * 0.5f, ball.y * 0.5f) - camera.position);
		var expected = Quaternion.Slerp(camera.rotation, aim, 2 * Time.deltaTime);
		Player.Step("");
		Assert.True(((N.Quaternion)expected - camera.rotation).Length() < 1e-5f, $"expected {expected}, got {camera.rotation}");
		Assert.True(((N.Quaternion)aim - camera.rotation).Length() > 0.01f);
	}

	[Fact]
	public void TheShadowFollowsTheBall() {
		Player.Step("tap 260 400");
		for (var frame = 0; frame < 3; frame++) {
			// The frame's Update reads the ball before the physics step moves it.
			var ball = Find("Ball").transform.position;
			Player.Step("");
			Near(ball + new Vector3(0, -0.6f, 0), Find("Shadow").transform.position);
		}
	}

	[Fact]
	public void LabelsStandAtTheirViewportPoints() {
		var halfHeight = 10 * MathF.Tan(MathF.PI / 6);
		var (title, score) = (Find("Title").transform.position, Find("Score").transform.position);
		// Title at viewport (0.5, 0.7) gives y = (2 * 0.7 - 1) * halfHeight = 0.4 * halfHeight;
		// score at (0.1, 0.95) gives x = -0.8 times the half width and y = 0.9 * halfHeight.
		Near(new Vector3(0, 0.4f * halfHeight, 0), title);
		Near(new Vector3(-0.8f * halfHeight * 0.6f, 0.9f * halfHeight, 0), score);

		Player.Step("tap 260 400");
		Player.Step("wait 0.5");
		Near(title, Find("Title").transform.position);
		Near(Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 0.95f, 10)), Find("Score").transform.position);
		Assert.True(N.Vector3.Distance(score, Find("Score").transform.position) > 0.01f);
	}

	[Fact]
	public void TapsBeyondReachOrOnOtherLayersHitNothing() {
		var ball = Find("Ball");
		// At z 41 the centre ray still meets the sphere, so only the raycast's distance limit
		// keeps this tap from counting.
		ball.transform.position = new Vector3(0, 0, 41);
		Player.Step("tap 240 400");
		ball.transform.position = Vector3.zero;
		// Layer 2 is outside the mask, and the centre ray passes above the floor, so nothing is
		// hit or logged.
		ball.layer = 2;
		Player.Step("tap 240 400");
		Assert.Equal(TextBasedData.ScoreLabelPrefix + 0, Text("Score"));
		Assert.Empty(log.ToString());
	}

	[Fact]
	public void ASoundObjectGoesOnceItsClipHasPlayed() {
		Player.Step("tap 240 400");
		// At a lower pitch the clip plays for longer.
		var sound = Find("Bounce").audio;
		var seconds = sound.clip.length / sound.pitch;
		// Margins of 0.05 seconds are 2.5 frames of 0.02, so the waits end on either side of the
		// delayed destroy.
		Player.Step($"wait {seconds - 0.05f}");
		Assert.NotNull(Find("Bounce"));
		Player.Step("wait 0.1");
		Assert.Null(Find("Bounce"));
	}

	[Fact]
	public void AResetScorePropertyOnAChildStillResets() {
		var property = new GameObject("Property", typeof(ObjectCollisionProperties));
		// Setting the parent keeps the child's world position; the property's field is left at its
		// default, yet a wall hit is expected to reset the score.
		property.transform.parent = Find("Left Collider").transform;
		Player.Step("tap 240 400");
		Player.Step("hit Left Collider");
		Assert.Equal(TextBasedData.ScoreLabelPrefix + 0, Text("Score"));
	}
}
