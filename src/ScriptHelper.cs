/*
 * Shared constants for the PlayerPrefs key and the score label prefixes, plus a helper that plays
 * a clip at a chosen pitch on a temporary AudioSource object.
 */
using UnityEngine;

internal static class PlayerPrefsKeys {
	internal const string HighestScoreKey = "highestScore";
}

internal static class TextBasedData {
	/// <summary>
	/// The bold tags rely on the TextMesh's rich-text support.
	/// </summary>
	internal const string ScoreLabelPrefix = "<b>Score: </b>";
	internal const string HighestScoreLabelPrefix = "<b>Hi-Score: </b>";
}

internal static class UtilityMethods {
	internal static void PlayClipAtPointExtra(AudioClip clip, Vector3 position, float pitch) {
		// The temporary object is named after the clip.
		var tempGo = new GameObject(clip.name, typeof(AudioSource));
		var aSource = tempGo.audio;
		aSource.transform.position = position;
		aSource.clip = clip;
		// The pitch must be non-zero because the destroy delay divides by it; for example, a
		// 2-second clip at pitch 0.8 keeps its object for 2.5 seconds.
		aSource.pitch = pitch;
		aSource.Play();
		// The object is removed once the clip has played through at its pitch.
		GameObject.Destroy(tempGo, clip.length / pitch);
	}
}
