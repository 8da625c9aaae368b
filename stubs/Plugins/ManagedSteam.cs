// Stand-in for the ManagedSteam (Steamworks wrapper) leaderboard types: plain structs; without Steam nothing is found or uploaded.
namespace ManagedSteam.SteamTypes
{
	public struct LeaderboardEntry
	{
	}
}

namespace ManagedSteam.CallbackStructures
{
	public struct LeaderboardFindResult
	{
		public bool LeaderboardFound;
	}

	public struct LeaderboardScoresDownloaded
	{
		public int EntryCount;
	}

	public struct LeaderboardScoreUploaded
	{
		public bool Success;
	}
}
