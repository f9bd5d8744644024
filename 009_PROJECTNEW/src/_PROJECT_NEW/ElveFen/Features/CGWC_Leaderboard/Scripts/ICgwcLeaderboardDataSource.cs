/*
 * Leaderboard tabs, and a source whose Fetch hands its result to a callback instead of returning
 * it.
 */
using System;

namespace _PROJECT_NEW.ElveFen.Features.CGWC_Leaderboard.Scripts
{
	public enum CgwcLeaderboardTab
	{
		CurrentTable,
		Rankings
	}

	public interface ICgwcLeaderboardDataSource
	{
		void Fetch(CgwcLeaderboardTab tab, Action<CgwcLeaderboardData> onComplete);
	}
}
