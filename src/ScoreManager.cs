/*
 * Holds the current and highest scores, writes each into its text label when set, and keeps the
 * highest score in PlayerPrefs. OnEnable loads the saved best. ChangeScoreBy adds to the current
 * score and, once the total exceeds the best, raises and saves the best in the same call.
 * Resetting the current score leaves the best untouched. Instance finds the scene's manager or
 * creates a bare one.
 */
using UnityEngine;

internal sealed class ScoreManager : MonoBehaviour {
	static ScoreManager instance;
	
	[SerializeField]
	int currentScore;
	
	[SerializeField]
	int highestScore;
	
	[SerializeField]
	TextMesh scoreLabel;
	
	[SerializeField]
	TextMesh highestScoreLabel;
	
	internal static ScoreManager Instance {
		get {
			if (instance != null) {
				return instance;
			}
			instance = FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
			if (instance != null) {
				return instance;
			}
			GameObject systemSetupObject = new GameObject("ScoreManager");
			instance = systemSetupObject.AddComponent<ScoreManager>();
			return instance;
		}
	}
	
	internal int CurrentScore {
		get {
			return currentScore;
		}
		private set {
			currentScore = value;
			// The label refreshes on every set, including resets to 0. A manager created by Instance has
			// no label.
			if (ScoreLabel != null) {
				ScoreLabel.text = TextBasedData.ScoreLabelPrefix + currentScore;
			}
		}
	}
	
	internal int HighestScore {
		get {
			return highestScore;
		}
		set {
			highestScore = value;
			if (HighestScoreLabel != null) {
				HighestScoreLabel.text = TextBasedData.HighestScoreLabelPrefix + highestScore;
			}
		}
	}
	
	internal TextMesh ScoreLabel {
		get {
			return scoreLabel;
		}
	}
	
	internal TextMesh HighestScoreLabel {
		get {
			return highestScoreLabel;
		}
	}
	
	void OnEnable() {
		// Loading goes through the HighestScore setter, so the label shows the saved best as soon
		// as the manager is enabled, or 0 when nothing is saved.
		LoadHighestScore();
	}
	
	internal void ChangeScoreBy(int amount) {
		// Adding through the property refreshes the score label; a negative amount lowers the
		// score.
		CurrentScore += amount;
		
		// Only a strictly higher score replaces the best: with a best of 5, reaching 5 saves
		// nothing and reaching 6 saves 6.
		if (!IsHighestScore()) {
			return;
		}
		
		HighestScore = CurrentScore;
		SaveHighestScore();
	}
	
	void SaveHighestScore() {
		PlayerPrefs.SetInt(PlayerPrefsKeys.HighestScoreKey, HighestScore);
	}
	
	internal void LoadHighestScore() {
		HighestScore = PlayerPrefs.GetInt(PlayerPrefsKeys.HighestScoreKey, 0);
	}
	
	bool IsHighestScore() {
		return CurrentScore > HighestScore;
	}
	
	void SetHighestScore() {
		HighestScore = CurrentScore;
	}
	
	internal void ResetCurrentScore() {
		CurrentScore = 0;
	}
	
	internal void ToggleScoreGUI(bool toggle) {
		// A manager created by Instance has neither label, so it has nothing to show or hide.
		if (ScoreLabel != null) {
			ScoreLabel.renderer.enabled = toggle;
		}
		if (HighestScoreLabel != null) {
			HighestScoreLabel.renderer.enabled = toggle;
		}
	}
}
