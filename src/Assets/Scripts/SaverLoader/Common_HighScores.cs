/*
 * Keeps a fixed-length local high-score table, ordered highest first, and stores it in
 * PlayerPrefs. Each slot is kept under keys made from a prefix plus the slot index. The
 * constructor loads every slot, falling back to defaults where a key is missing. AddLocalHighScore
 * inserts a qualifying score, shifts lower entries down and writes the table back. A score of 0
 * marks an empty slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public sealed class Common_HighScores
{
	 // Highscore entry structure
	public struct Common_ScoreEntry
	{
		/// <summary>
		/// The fields are readonly and set only by the constructor, so an entry is replaced whole,
		/// never edited in place.
		/// </summary>
		public readonly string playerNameM;
		public readonly int scoreM;
		public readonly float playTimeM;
		
		public Common_ScoreEntry(string playerName, int score, float playTime)
		{
			playerNameM = playerName;
			scoreM = score;
			playTimeM = playTime;
		}
	}
	
	/// <summary>
	/// The length is fixed at LOCAL_HIGH_SCORES_NUM_ENTRIES, and index 0 holds the best score.
	/// </summary>
	private Common_HighScores.Common_ScoreEntry[] _scoresM = null;
	
	//Create highscore object and populate it with the stored data
	public Common_HighScores()
	{
		_scoresM = new Common_HighScores.Common_ScoreEntry[Common_StaticData.HighScoreReferences.LOCAL_HIGH_SCORES_NUM_ENTRIES];
		InitializeLocalHighScores();
	}
	
	private void InitializeLocalHighScores()
	{
		for (int i = 0; i < _scoresM.Length; i++)
        {
		    // Slot i reads the keys formed from each prefix plus i, for example prefix + "2" for
		    // slot 2.
		    _scoresM[i] = new Common_HighScores.Common_ScoreEntry(Common_StaticData.PlayerPrefsSettings.GetStringPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_NAME_KEY_PREFIX_STRING + i, Common_StaticData.HighScoreReferences.DEFAULT_PLAYER_NAME),
                                                                     Common_StaticData.PlayerPrefsSettings.GetIntPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_SCORE_KEY_PREFIX_INT + i, Common_StaticData.HighScoreReferences.DEFAULT_SCORE),
                                                                     Common_StaticData.PlayerPrefsSettings.GetFloatPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_TIME_KEY_PREFIX_FLOAT + i, Common_StaticData.HighScoreReferences.DEFAULT_PLAY_TIME));
        }
	}
	
	public Common_HighScores.Common_ScoreEntry GetLocalScore(int i)
	{
		// An index outside 0 to LocalLength - 1 throws IndexOutOfRangeException.
		return _scoresM[i];
	}
	
	public int LocalLength
	{
		get
		{
			return _scoresM.Length;
		}
	}

	public void ResetLocalHighScores()
    {
		for (int i = 0; i < _scoresM.Length; i++)
        {
            // Deletes every slot's keys so that the reload below falls back to the defaults.
            PlayerPrefs.DeleteKey(Common_StaticData.PlayerPrefsSettings.HS_NAME_KEY_PREFIX_STRING + i);
            PlayerPrefs.DeleteKey(Common_StaticData.PlayerPrefsSettings.HS_SCORE_KEY_PREFIX_INT + i);
            PlayerPrefs.DeleteKey(Common_StaticData.PlayerPrefsSettings.HS_TIME_KEY_PREFIX_FLOAT + i);
        }

        InitializeLocalHighScores();
    }

	//Check if new score is high score
	public int IsLocalHighScore(Common_HighScores.Common_ScoreEntry thisScore)
	{
        // Only positive scores qualify. The first slot that is empty, or that holds a score less
        // than or equal to the new one, wins, so a tie ranks above the older entry. With [100, 50,
        // 0] a new 50 returns 1.
        if (0 < thisScore.scoreM)
        {
            for (int i = 0; i < _scoresM.Length; i++)
            {
                if (_scoresM[i].scoreM == 0 || thisScore.scoreM >= _scoresM[i].scoreM)
                {
                    return i;
                }
            }
        }
		
		return Common_StaticData.HighScoreReferences.NO_HIGH_SCORE;
	}
	
	//Add new high score
	public void AddLocalHighScore(Common_HighScores.Common_ScoreEntry thisScore)
	{
		// The search is repeated below to find the same slot, because a qualifying score is known
		// to have one.
		if (IsLocalHighScore(thisScore) == Common_StaticData.HighScoreReferences.NO_HIGH_SCORE)
        {
			return;
        }

		for (int i = 0;  i < _scoresM.Length; i++)
		{
			if (_scoresM[i].scoreM == 0 || thisScore.scoreM >= _scoresM[i].scoreM)
			{
				//Shift lower scores down one postion;
				for (int j = _scoresM.Length - 1; j > i; j--) {
					// Copies each lower entry one slot down, starting from the bottom, so the last
					// entry drops off the table. For example, [100, 50, 30] with a new 60 at slot
					// 1 becomes [100, 60, 50].
					_scoresM[j] = _scoresM[j-1];
				}
				
				_scoresM[i] = thisScore;
				break;
			}
		}
		
		//Store the new high score table
		for (int i = 0; i < _scoresM.Length; i++)
		{
            // Writing stops at the first empty slot, since the filled slots always form a run from
            // index 0.
            if (_scoresM[i].scoreM != 0)
            {
                Common_StaticData.PlayerPrefsSettings.SetStringPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_NAME_KEY_PREFIX_STRING + i, _scoresM[i].playerNameM);
                Common_StaticData.PlayerPrefsSettings.SetIntPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_SCORE_KEY_PREFIX_INT + i, _scoresM[i].scoreM);
                Common_StaticData.PlayerPrefsSettings.SetFloatPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_TIME_KEY_PREFIX_FLOAT + i, _scoresM[i].playTimeM);
            }
            else
            {
                break;
            }
		}

        // The name is stored only when the score placed in the table, because a score that does
        // not qualify returns earlier.
        Common_StaticData.PlayerPrefsSettings.SetStringPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_PREVIOUS_PLAYER_NAME_KEY_STRING, thisScore.playerNameM);
	}

}
