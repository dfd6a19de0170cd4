using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public sealed class Common_HighScores
{
	 // Highscore entry structure
	public struct Common_ScoreEntry
	{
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
	
	private Common_HighScores.Common_ScoreEntry[] _scoresM = null;
	
	//Create highscore object and populate it with the stored data
	public Common_HighScores()
	{
		_scoresM = new Common_HighScores.Common_ScoreEntry[10];
		InitializeLocalHighScores();
	}
	
	private void InitializeLocalHighScores()
	{
		for (int i = 0; i < _scoresM.Length; i++)
        {
		    _scoresM[i] = new Common_HighScores.Common_ScoreEntry(Common_StaticData.PlayerPrefsSettings.GetStringPlayerPrefs("LocalHighScorePlayerName" + i, "Not set"),
                                                                     Common_StaticData.PlayerPrefsSettings.GetIntPlayerPrefs("LocalHighScorePlayerScore" + i, 0),
                                                                     Common_StaticData.PlayerPrefsSettings.GetFloatPlayerPrefs("LocalHighScorePlayTime" + i, 0));
        }
	}
	
	public Common_HighScores.Common_ScoreEntry GetLocalScore(int i)
	{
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
            PlayerPrefs.DeleteKey("LocalHighScorePlayerName" + i);
            PlayerPrefs.DeleteKey("LocalHighScorePlayerScore" + i);
            PlayerPrefs.DeleteKey("LocalHighScorePlayTime" + i);
        }

        InitializeLocalHighScores();
    }

	//Check if new score is high score
	public int IsLocalHighScore(Common_HighScores.Common_ScoreEntry thisScore)
	{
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
		
		return -1;
	}
	
	//Add new high score
	public void AddLocalHighScore(Common_HighScores.Common_ScoreEntry thisScore)
	{
		if (IsLocalHighScore(thisScore) == -1)
        {
			return;
        }

		for (int i = 0;  i < _scoresM.Length; i++)
		{
			if (_scoresM[i].scoreM == 0 || thisScore.scoreM >= _scoresM[i].scoreM)
			{
				//Shift lower scores down one postion;
				for (int j = _scoresM.Length - 1; j > i; j--) {
					_scoresM[j] = _scoresM[j-1];
				}
				
				_scoresM[i] = thisScore;
				break;
			}
		}
		
		//Store the new high score table
		for (int i = 0; i < _scoresM.Length; i++)
		{
            if (_scoresM[i].scoreM != 0)
            {
                Common_StaticData.PlayerPrefsSettings.SetStringPlayerPrefs("LocalHighScorePlayerName" + i, _scoresM[i].playerNameM);
                Common_StaticData.PlayerPrefsSettings.SetIntPlayerPrefs("LocalHighScorePlayerScore" + i, _scoresM[i].scoreM);
                Common_StaticData.PlayerPrefsSettings.SetFloatPlayerPrefs("LocalHighScorePlayTime" + i, _scoresM[i].playTimeM);
            }
            else
            {
                break;
            }
		}

        Common_StaticData.PlayerPrefsSettings.SetStringPlayerPrefs("HighScorePreviousPlayerName", thisScore.playerNameM);
	}

}
