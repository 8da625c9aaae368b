// Stand-in for Unity's platform services (Handheld movies, the Social API): no movie plays and no one is ever signed in, so every report and load answers false or empty.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFill = 2
	}

	public sealed class Handheld
	{
		/// <summary>Would play a movie full screen; returns at once, as if the movie had ended.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			return true;
		}
	}

	/// <summary>
	/// The Social API: every call goes to Active, which is a platform where no one is signed in
	/// until something else (a plugin) is made Active. Callbacks run before the call returns.
	/// </summary>
	public static class Social
	{
		private static ISocialPlatform _active = new Local();

		public static ISocialPlatform Active
		{
			get { return _active; }
			set { _active = value ?? new Local(); }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static ILeaderboard CreateLeaderboard()
		{
			return Active.CreateLeaderboard();
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Active.LoadAchievements(callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }

		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }

		bool completed { get; }
	}

	public interface IScore
	{
	}

	public interface ILeaderboard
	{
		string id { get; set; }

		IScore[] scores { get; }

		void LoadScores(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		ILeaderboard CreateLeaderboard();

		void LoadAchievements(Action<IAchievement[]> callback);

		void ReportProgress(string achievementID, double progress, Action<bool> callback);

		void ReportScore(long score, string board, Action<bool> callback);

		void ShowLeaderboardUI();
	}

	/// <summary>
	/// The platform Social starts with: the local user is not signed in and cannot sign in,
	/// loads give nothing and reports fail, each answered through its callback at once.
	/// </summary>
	public class Local : ISocialPlatform
	{
		private readonly LocalUser _localUser = new LocalUser();

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		public ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard();
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null)
			{
				callback(new IAchievement[0]);
			}
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}

		public void ShowLeaderboardUI()
		{
		}

		private sealed class LocalUser : ILocalUser
		{
			public string userName
			{
				get { return ""; }
			}

			public string id
			{
				get { return ""; }
			}

			public bool authenticated
			{
				get { return false; }
			}

			public void Authenticate(Action<bool> callback)
			{
				if (callback != null)
				{
					callback(false);
				}
			}
		}

		private sealed class Leaderboard : ILeaderboard
		{
			private string _id = "";

			public string id
			{
				get { return _id; }
				set { _id = value; }
			}

			public IScore[] scores
			{
				get { return new IScore[0]; }
			}

			public void LoadScores(Action<bool> callback)
			{
				if (callback != null)
				{
					callback(false);
				}
			}
		}
	}
}
