// Stand-ins for the outside services the game calls: Unity Ads (UnityEngine.Advertisements), the
// sign-in leaderboard service (UnityEngine.Social) and the UnityScript runtime helper parseInt
// (UnityScript.Lang). The ad "plays" at once and always reports a finished view; the leaderboard
// keeps each board's best score in memory and prints the boards when shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Initialize(string gameId, bool testMode) { }

		public static void Show(string placementId) => Show(placementId, null);

		public static void Show(string placementId, ShowOptions options)
		{
			Engine.Out.WriteLine($"[ad] {placementId} played to the end");
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		internal static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		/// <summary>Keeps the best score reported to each board.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
			callback?.Invoke(true);
		}

		public static void ShowLeaderboardUI()
		{
			Engine.Out.WriteLine("[leaderboards]");
			foreach (var board in scores.OrderBy(p => p.Key))
				Engine.Out.WriteLine($"  {board.Key}: {board.Value}");
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string s) => int.Parse(s, CultureInfo.InvariantCulture);
	}
}
