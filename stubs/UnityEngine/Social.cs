// Stand-in for the Unity engine: Social and the UnityEngine.SocialPlatforms interfaces, in the part
// that Game Center (a sign-in service) plays for the game. No network: the local user signs in at
// once, reported scores and achievement progress are kept in memory and given back by the Load
// calls, and ShowLeaderboardUI counts that its screen was asked for. Callbacks run at once.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public partial interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public partial interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		bool underage { get; }
	}

	public partial interface IAchievement
	{
		void ReportProgress(Action<bool> callback);
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public partial interface IScore
	{
		void ReportScore(Action<bool> callback);
		string leaderboardID { get; set; }
		long value { get; set; }
		DateTime date { get; }
		string userID { get; }
		int rank { get; }
	}
}

namespace UnityEngine
{
	public static partial class Social
	{
		class LocalUser : ILocalUser
		{
			public bool isAuthenticated;
			public string userName { get { return localUserName; } }
			public string id { get { return localUserId; } }
			public bool authenticated { get { return isAuthenticated; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback)
			{
				isAuthenticated = authenticationSucceeds;
				Debug.Log("[engine] Game Center sign-in " + (isAuthenticated ? "succeeded" : "failed"));
				if (callback != null) callback(isAuthenticated);
			}
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
			public DateTime lastReportedDate { get; set; }
			public void ReportProgress(Action<bool> callback) { Social.ReportProgress(id, percentCompleted, callback); }
		}

		class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public DateTime date { get; set; }
			public string userID { get; set; }
			public int rank { get; set; }
			public void ReportScore(Action<bool> callback) { Social.ReportScore(value, leaderboardID, callback); }
		}

		static readonly LocalUser user = new LocalUser();
		static readonly List<Score> scores = new List<Score>();
		static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		// Host side: what the stand-in user is called, whether signing in works, and how often
		// the game asked for the leaderboard screen.
		public static string localUserName = "Player";
		public static string localUserId = "G:1";
		public static bool authenticationSucceeds = true;
		public static int shownLeaderboardUI;

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!SignedIn(callback)) return;
			scores.Add(new Score { leaderboardID = board, value = score, date = DateTime.Now, userID = localUserId });
			if (callback != null) callback(true);
		}

		// Game Center keeps the highest progress reported for an achievement.
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!SignedIn(callback)) return;
			if (!achievements.TryGetValue(achievementID, out Achievement a))
			{
				a = new Achievement { id = achievementID };
				achievements.Add(achievementID, a);
			}
			a.percentCompleted = Math.Max(a.percentCompleted, Math.Min(progress, 100.0));
			a.lastReportedDate = DateTime.Now;
			if (callback != null) callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			List<IAchievement> list = new List<IAchievement>();
			if (user.isAuthenticated)
			{
				foreach (Achievement a in achievements.Values)
					list.Add(new Achievement { id = a.id, percentCompleted = a.percentCompleted, lastReportedDate = a.lastReportedDate });
			}
			if (callback != null) callback(list.ToArray());
		}

		// The board's scores, best first, ranked.
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			List<Score> found = scores.FindAll(s => s.leaderboardID == leaderboardID);
			found.Sort((a, b) => b.value.CompareTo(a.value));
			IScore[] result = new IScore[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				Score s = found[i];
				result[i] = new Score { leaderboardID = s.leaderboardID, value = s.value, date = s.date, userID = s.userID, rank = i + 1 };
			}
			if (callback != null) callback(result);
		}

		public static void ShowLeaderboardUI()
		{
			shownLeaderboardUI++;
			Debug.Log("[engine] Game Center leaderboard screen");
		}

		/// <summary>Host call for tests: signs the user out and forgets the reported scores, the progress and the counters.</summary>
		public static void ResetState()
		{
			user.isAuthenticated = false;
			scores.Clear();
			achievements.Clear();
			localUserName = "Player";
			localUserId = "G:1";
			authenticationSucceeds = true;
			shownLeaderboardUI = 0;
		}

		static bool SignedIn(Action<bool> callback)
		{
			if (user.isAuthenticated) return true;
			Debug.Log("Not authenticated");
			if (callback != null) callback(false);
			return false;
		}
	}
}
