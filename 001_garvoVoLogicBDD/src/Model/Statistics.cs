/*
 * Serializable per-player record counters for matches, friendly matches, ELO, coins, bohnus cards,
 * bluffs and harvested fields. Combine merges two of these records into a new one.
 */
using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.BDD.Model
{
	[System.Serializable]
	public class Statistics : IGameStatistics
	{
		public int PlayedMatches { get; set; }
		public int WonMatches { get; set; }
		public int LostMatches { get; set; }
		public int PlayedFriendlyMatches { get; set; }
		public int WonFriendlyMatches { get; set; }
		public int LostFriendlyMatches { get; set; }
		public int HighestELOScore { get; set; }

		public int CurrentELOScore { get; set; }
		public int GatheredCoins { get; set; }
		public int BohnusCompleted { get; set; }
		public int CaughtBluffing { get; set; }
		public int FieldsHarvested { get; set; }
		/// <summary>
		/// Both arguments are cast directly, so any IGameStatistics that is not a Statistics throws
		/// InvalidCastException. The argument order matters: with first {Highest 1200, Current
		/// 1100, Won 3} and second {Highest 1150, Current 1180, Won 2}, the result is Highest 1200,
		/// Current 1180, Won 5, and swapping the arguments gives Current 1100.
		/// </summary>
		public IGameStatistics Combine(IGameStatistics first, IGameStatistics second)
		{
			Statistics firstStats = (Statistics)first;
			Statistics secondStats = (Statistics)second;
			// CurrentELOScore is taken from second, the newer record, and HighestELOScore is the
			// larger of the two; every other counter is summed.
			Statistics combinedStats = new Statistics()
			{
				CurrentELOScore = secondStats.CurrentELOScore,
				HighestELOScore = firstStats.HighestELOScore > secondStats.HighestELOScore ? firstStats.HighestELOScore : secondStats.HighestELOScore,
				LostMatches = firstStats.LostMatches + secondStats.LostMatches,
				PlayedMatches = firstStats.PlayedMatches + secondStats.PlayedMatches,
				WonMatches = firstStats.WonMatches + secondStats.WonMatches,
                PlayedFriendlyMatches = firstStats.PlayedFriendlyMatches + secondStats.PlayedFriendlyMatches,
                WonFriendlyMatches = firstStats.WonFriendlyMatches + secondStats.WonFriendlyMatches,
                LostFriendlyMatches = firstStats.LostFriendlyMatches + secondStats.LostFriendlyMatches,
                GatheredCoins = firstStats.GatheredCoins + secondStats.GatheredCoins,
                BohnusCompleted = firstStats.BohnusCompleted + secondStats.BohnusCompleted,
                CaughtBluffing = firstStats.CaughtBluffing + secondStats.CaughtBluffing,
                FieldsHarvested = firstStats.FieldsHarvested + secondStats.FieldsHarvested,
			};
			// The result is a new object, and neither input is modified.
			return combinedStats;
		}
	}
}
