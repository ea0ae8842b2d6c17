/*
 * Fills a text mesh with the player's rank on a leaderboard, prefixed by _InitText. It shows N/A
 * when no score is available and _ShowOnlyIfAvailable is off.
 */
using UnityEngine;

public class GUILeaderboardRank : MonoBehaviour 
{
	public TextMesh _TextMesh;
	public string _InitText;
	public bool _ShowOnlyIfAvailable = true;
	
	private string m_strLeaderboardID = string.Empty;
	private int m_nRank = -1;
	
	public void SetRank(string strLeaderboardID)
	{
		m_strLeaderboardID = strLeaderboardID;
		// The text is cleared when the score request returns true or when unavailable ranks stay
		// hidden.
		if(JDGameCenter.GetPlayerScore(strLeaderboardID, this.gameObject) || _ShowOnlyIfAvailable )
			_TextMesh.text = string.Empty;
		else
			_TextMesh.text = _InitText + "N/A";
	}
	
	public void SetGameCenterScore(GameCenterScore score)
	{
		if(score != null)
			_TextMesh.text = _InitText + score.rank.ToString();
		else if(!_ShowOnlyIfAvailable)
			_TextMesh.text = _InitText + "N/A";
	}
	
	public void SetGameCenterScore(string strScore)
	{
		if(!string.IsNullOrEmpty(strScore))
			_TextMesh.text = _InitText + strScore;
		else if(!_ShowOnlyIfAvailable)
			_TextMesh.text = "N/A";
	}
}
