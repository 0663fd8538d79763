/*
 * Receives the leaderboard messages that StartScript sends to the camera: UpdateLeaderboard with
 * the seconds of a new endless record, UpdateStarLeaderboard with the star total after a win, and
 * the two button messages that open the boards. Scores go to the sign-in service through
 * Social.ReportScore, each kind on its own board.
 */
using UnityEngine;

[System.Serializable]
public class LeaderboardScript : MonoBehaviour
{
	/// <summary>
	/// Board of the longest endless runs, in seconds.
	/// </summary>
	public string endlessboard = "endless";

	/// <summary>
	/// Board of the star totals.
	/// </summary>
	public string starboard = "stars";

	public virtual void UpdateLeaderboard(int seconds)
	{
		Social.ReportScore(seconds, endlessboard, ReportDone);
	}

	public virtual void UpdateStarLeaderboard(int stars)
	{
		Social.ReportScore(stars, starboard, ReportDone);
	}

	public virtual void ShowLeaderboardUIopen(int board)
	{
		Social.ShowLeaderboardUI();
	}

	public virtual void ShowStarLeaderboardUIopen(int board)
	{
		Social.ShowLeaderboardUI();
	}

	public virtual void ReportDone(bool success)
	{
		if (!success)
		{
			Debug.Log("The score was not posted.");
		}
	}
}
