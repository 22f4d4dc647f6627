// Stand-in for the VoxelBusters native plug-in's game services (not the plug-in's code): sign-in, scores and achievements kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace VoxelBusters.NativePlugins
{
	/// <summary>
	/// Imitates the plug-in's game services in memory: reports and loads fail with "Player not
	/// signed in" until LocalUser.Authenticate copies Services.Player into SignedIn, scores keep
	/// each player's best per leaderboard, and the friends' scores join every leaderboard.
	/// </summary>
	public enum eLeaderboardUserScope { GLOBAL, FRIENDS_ONLY }

	public enum eLeaderboardTimeScope { TODAY, WEEK, ALL_TIME }

	public class GameServices
	{
		internal const string NotSignedIn = "Player not signed in";

		public LocalUser LocalUser { get; } = new LocalUser();

		public Leaderboard CreateLeaderboardWithGlobalID(string id)
		{
			return new Leaderboard(id);
		}

		public void ReportScoreWithGlobalID(string id, long score, Action<bool, string> onCompletion)
		{
			Report(onCompletion, () =>
			{
				if (!Services.Scores.TryGetValue(id, out Dictionary<string, long> best))
					Services.Scores[id] = best = new Dictionary<string, long>();
				if (!best.TryGetValue(Services.SignedIn, out long old) || score > old)
					best[Services.SignedIn] = score;
			});
		}

		public void ReportProgressWithGlobalID(string id, double points, Action<bool, string> onCompletion)
		{
			Report(onCompletion, () => Services.Progress[id] = points);
		}

		static void Report(Action<bool, string> onCompletion, Action keep)
		{
			Engine.Later(() =>
			{
				bool ok = Services.SignedIn != null;
				if (ok)
					keep();
				onCompletion(ok, ok ? null : NotSignedIn);
			});
		}

		public void LoadAchievementDescriptions(Action<AchievementDescription[], string> onCompletion)
		{
			Load(onCompletion, Services.Progress.Keys.Select(id => new AchievementDescription(id)));
		}

		public void LoadAchievements(Action<Achievement[], string> onCompletion)
		{
			Load(onCompletion, Services.Progress.Select(p => new Achievement { GlobalIdentifier = p.Key, PointsScored = (int)p.Value }));
		}

		static void Load<T>(Action<T[], string> onCompletion, IEnumerable<T> kept)
		{
			Engine.Later(() =>
			{
				if (Services.SignedIn == null)
				{
					onCompletion(null, NotSignedIn);
					return;
				}
				T[] all = kept.ToArray();
				onCompletion(all, all.Length == 0 ? "No achievements reported yet" : null);
			});
		}

		/// <summary>
		/// The time scope is ignored, and the board is printed instead of being shown.
		/// </summary>
		public void ShowLeaderboardUIWithGlobalID(string id, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
		{
			Score[] scores = ScoresOn(id, out _);
			Engine.Print("leaderboard UI: " + id + " | " + (scores.Length == 0 ? "no scores" : string.Join(", ", scores.Select(s => s.User.Name + " " + s.Value))));
			Engine.Later(() => onCompletion(null));
		}

		public void ShowAchievementsUI(Action<string> onCompletion)
		{
			Engine.Print("achievements UI: " + (Services.Progress.Count == 0 ? "none" : string.Join(", ", Services.Progress.Select(p => p.Key + " " + p.Value))));
			Engine.Later(() => onCompletion(null));
		}

		/// <summary>The signed-in player's kept score on the leaderboard and the friends' scores, highest first.</summary>
		internal static Score[] ScoresOn(string id, out Score mine)
		{
			mine = null;
			List<Score> scores = new List<Score>();
			if (Services.SignedIn != null && Services.Scores.TryGetValue(id, out Dictionary<string, long> best) && best.TryGetValue(Services.SignedIn, out long value))
			{
				mine = new Score { Value = value, User = new User { Name = Services.SignedIn, Identifier = LocalUser.IdOf(Services.SignedIn) } };
				scores.Add(mine);
			}
			foreach (KeyValuePair<string, long> friend in Services.FriendScores)
				scores.Add(new Score { Value = friend.Value, User = new User { Name = friend.Key, Identifier = "friend:" + friend.Key } });
			return scores.OrderByDescending(s => s.Value).ToArray();
		}
	}

	public class User
	{
		public string Name { get; internal set; }
		public string Identifier { get; internal set; }
	}

	public class LocalUser
	{
		public bool IsAuthenticated { get { return Services.SignedIn != null; } }
		public string Name { get { return Services.SignedIn; } }
		public string Identifier { get { return IdOf(Services.SignedIn); } }

		internal static string IdOf(string player)
		{
			return player == null ? null : "player:" + player;
		}

		public void Authenticate(Action<bool, string> onCompletion)
		{
			Engine.Later(() =>
			{
				Services.SignedIn = Services.Player;
				onCompletion(Services.Player != null, Services.Player == null ? "No player signed in" : null);
			});
		}
	}

	public class Leaderboard
	{
		readonly string id;

		public eLeaderboardUserScope UserScope { get; set; }
		public int MaxResults { get; set; }

		internal Leaderboard(string id)
		{
			this.id = id;
		}

		/// <summary>
		/// UserScope and MaxResults are never read, so the signed-in player's best and every
		/// friend's score always come back, where the plug-in applies them to the results.
		/// </summary>
		public void LoadPlayerCenteredScores(Action<Score[], Score, string> onCompletion)
		{
			Engine.Later(() =>
			{
				if (Services.SignedIn == null)
				{
					onCompletion(null, null, GameServices.NotSignedIn);
					return;
				}
				Score[] scores = GameServices.ScoresOn(id, out Score mine);
				onCompletion(scores, mine, null);
			});
		}
	}

	public class Score
	{
		public long Value { get; internal set; }
		public User User { get; internal set; }
	}

	public class AchievementDescription
	{
		public string GlobalIdentifier { get; }

		internal AchievementDescription(string id)
		{
			GlobalIdentifier = id;
		}

		public override string ToString()
		{
			return "AchievementDescription " + GlobalIdentifier;
		}
	}

	public class Achievement
	{
		public string GlobalIdentifier { get; internal set; }
		public int PointsScored { get; internal set; }

		public override string ToString()
		{
			return "Achievement " + GlobalIdentifier + ": " + PointsScored;
		}
	}
}
