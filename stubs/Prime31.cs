// Stand-in for Prime31's Play Game Services plugin (Google sign-in and leaderboards): one local
// player and boards kept in memory. Signing in answers authenticationSucceededEvent; a board keeps
// each player's best; a load answers loadScoresSucceededEvent with the board ranked. Answers come a
// moment later, never inside the call; without sign-in the calls answer their failed events.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum GPGLeaderboardTimeScope
{
	AllTime
}

public class GPGScore
{
	public string playerId;
	public string leaderboardId;
	public long rank;
	public long value;

	public override string ToString()
	{
		return leaderboardId + ": " + playerId + " rank " + rank + " value " + value;
	}
}

public class GPGPlayerInfo
{
	public string playerId;
}

public static class GPGManager
{
	/// <summary>
	/// Of these events, this stub raises only sign-in success, score submit and load, and
	/// achievement unlock and increment. The rest (failed sign-in, sign-out, license, cloud data,
	/// reveal, sharing, profile image) are never raised, unlike the plugin, which fires them from
	/// its native calls.
	/// </summary>
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action licenseCheckFailedEvent;
	public static event Action<string> profileImageLoadedAtPathEvent;
	public static event Action<string> finishedSharingEvent;
	public static event Action userSignedOutEvent;
	public static event Action<string> reloadDataForKeyFailedEvent;
	public static event Action<string> reloadDataForKeySucceededEvent;
	public static event Action<string> loadCloudDataForKeyFailedEvent;
	public static event Action<int, string> loadCloudDataForKeySucceededEvent;
	public static event Action<string> updateCloudDataForKeyFailedEvent;
	public static event Action<int, string> updateCloudDataForKeySucceededEvent;
	public static event Action<string> clearCloudDataForKeyFailedEvent;
	public static event Action<string> clearCloudDataForKeySucceededEvent;
	public static event Action<string> deleteCloudDataForKeyFailedEvent;
	public static event Action<string> deleteCloudDataForKeySucceededEvent;
	public static event Action<string, string> unlockAchievementFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	public static event Action<string, string> incrementAchievementFailedEvent;
	public static event Action<string, bool> incrementAchievementSucceededEvent;
	public static event Action<string, string> revealAchievementFailedEvent;
	public static event Action<string> revealAchievementSucceededEvent;
	public static event Action<string, string> submitScoreFailedEvent;
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static event Action<string, string> loadScoresFailedEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;

	internal static void AuthenticationSucceeded(string playerId)
	{
		if(authenticationSucceededEvent != null)
		{
			authenticationSucceededEvent(playerId);
		}
	}

	internal static void Failed(string call, string id, string error)
	{
		Action<string, string> failed = call == "submitScore" ? submitScoreFailedEvent : call == "loadScores" ? loadScoresFailedEvent :
			call == "unlockAchievement" ? unlockAchievementFailedEvent : incrementAchievementFailedEvent;
		if(failed != null)
		{
			failed(id, error);
		}
	}

	internal static void SubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> report)
	{
		if(submitScoreSucceededEvent != null)
		{
			submitScoreSucceededEvent(leaderboardId, report);
		}
	}

	internal static void LoadScoresSucceeded(List<GPGScore> scores)
	{
		if(loadScoresSucceededEvent != null)
		{
			loadScoresSucceededEvent(scores);
		}
	}

	internal static void AchievementSucceeded(bool increment, string achievementId, bool newlyUnlocked)
	{
		Action<string, bool> succeeded = increment ? incrementAchievementSucceededEvent : unlockAchievementSucceededEvent;
		if(succeeded != null)
		{
			succeeded(achievementId, newlyUnlocked);
		}
	}
}

public static class PlayGameServices
{
	const string LocalPlayerId = "local-player";
	static bool signedIn;
	static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
	static readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

	public static void authenticate()
	{
		Host.Later(() => {
			signedIn = true;
			GPGManager.AuthenticationSucceeded(LocalPlayerId);
		});
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	/// <summary>
	/// Gives the fixed id whether or not anyone has signed in; the plugin reports the signed-in
	/// Google player.
	/// </summary>
	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		GPGPlayerInfo info = new GPGPlayerInfo();
		info.playerId = LocalPlayerId;
		return info;
	}

	/// <summary>
	/// The board keeps the player's best score.
	/// </summary>
	public static void submitScore(string leaderboardId, long score)
	{
		Answer("submitScore", leaderboardId, () => {
			Dictionary<string, long> board = Board(leaderboardId);
			long best;
			bool isBest = !board.TryGetValue(LocalPlayerId, out best) || score > best;
			if(isBest)
			{
				board[LocalPlayerId] = score;
			}
			Dictionary<string, object> report = new Dictionary<string, object>();
			report["score"] = score;
			report["isNewBest"] = isBest;
			GPGManager.SubmitScoreSucceeded(leaderboardId, report);
		});
	}

	/// <summary>
	/// Answers the board ranked, best first.
	/// </summary>
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
		// The time scope, social and personal-window arguments are not read, so every entry on the
		// board is answered. Play Games filters a leaderboard by time span and collection.
		Answer("loadScores", leaderboardId, () => {
			List<GPGScore> scores = new List<GPGScore>();
			foreach(KeyValuePair<string, long> entry in Board(leaderboardId))
			{
				GPGScore score = new GPGScore();
				score.playerId = entry.Key;
				score.leaderboardId = leaderboardId;
				score.value = entry.Value;
				scores.Add(score);
			}
			scores.Sort((a, b) => b.value.CompareTo(a.value));
			for(int i = 0; i < scores.Count; i++)
			{
				scores[i].rank = i + 1;
			}
			GPGManager.LoadScoresSucceeded(scores);
		});
	}

	/// <summary>
	/// The completion notification flag is ignored; nothing is shown.
	/// </summary>
	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		Answer("unlockAchievement", achievementId, () => {
			bool newlyUnlocked = !achievementSteps.ContainsKey(achievementId);
			achievementSteps[achievementId] = 1;
			Debug.Log("Play Games achievement unlocked: " + achievementId);
			GPGManager.AchievementSucceeded(false, achievementId, newlyUnlocked);
		});
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		// No step total is known here, so an increment never reports an unlock. Play Games unlocks
		// an incremental achievement once its steps reach the total.
		Answer("incrementAchievement", achievementId, () => {
			int steps;
			achievementSteps.TryGetValue(achievementId, out steps);
			achievementSteps[achievementId] = steps + numSteps;
			Debug.Log("Play Games achievement " + achievementId + " at " + (steps + numSteps) + " steps");
			GPGManager.AchievementSucceeded(true, achievementId, false);
		});
	}

	/// <summary>
	/// Only logs; the plugin opens the native leaderboard screen.
	/// </summary>
	public static void showLeaderboards()
	{
		Debug.Log("Play Games shows the leaderboards");
	}

	public static void showAchievements()
	{
		Debug.Log("Play Games shows the achievements");
	}

	static void Answer(string call, string id, Action answer)
	{
		Host.Later(() => {
			if(signedIn)
			{
				answer();
			}
			else
			{
				GPGManager.Failed(call, id, "not signed in");
			}
		});
	}

	static Dictionary<string, long> Board(string leaderboardId)
	{
		if(!boards.ContainsKey(leaderboardId))
		{
			boards[leaderboardId] = new Dictionary<string, long>();
		}
		return boards[leaderboardId];
	}

	internal static void Reset()
	{
		signedIn = false;
		boards.Clear();
		achievementSteps.Clear();
	}
}

namespace Prime31
{
	public static class Utils
	{
		/// <summary>
		/// Logs the object, a collection item by item.
		/// </summary>
		public static void logObject(object obj)
		{
			if(obj is IEnumerable && !(obj is string))
			{
				foreach(object item in (IEnumerable)obj)
				{
					Debug.Log(item);
				}
				return;
			}
			Debug.Log(obj);
		}
	}
}
