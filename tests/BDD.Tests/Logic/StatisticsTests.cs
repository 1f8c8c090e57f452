/*
 * Checks that combining two statistics records adds each counter and keeps the higher peak ELO. A
 * helper builds both records with ten counters at consecutive offsets from a base, so every
 * expected sum is easy to predict.
 */
using garvoVo.Logic.BDD.Model;
using Xunit;

namespace BDD.Tests.Logic
{
    public class StatisticsTests
    {
        /// <summary>
        /// Counters run from n to n+9 in field order, and the current rating sits 50 below the
        /// given highest, so the combined current rating shows which input it came from.
        /// </summary>
        static Statistics Stats(int n, int highestElo)
        {
            return new Statistics
            {
                PlayedMatches = n, WonMatches = n + 1, LostMatches = n + 2, PlayedFriendlyMatches = n + 3,
                WonFriendlyMatches = n + 4, LostFriendlyMatches = n + 5, GatheredCoins = n + 6, BohnusCompleted = n + 7,
                CaughtBluffing = n + 8, FieldsHarvested = n + 9, HighestELOScore = highestElo, CurrentELOScore = highestElo - 50
            };
        }

        [Theory]
        [InlineData(1300, 1200)] // the stored record holds the highest
        [InlineData(1200, 1300)] // the match result holds the highest
        public void CombiningSumsTheCountersAndKeepsTheHighestElo(int firstElo, int secondElo)
        {
            // For example, PlayedMatches is 10 + 100 = 110 and FieldsHarvested is 19 + 109 = 128,
            // and the sums rise by two along the list.
            var combined = (Statistics)new Statistics().Combine(Stats(10, firstElo), Stats(100, secondElo));

            Assert.Equal(new[] { 110, 112, 114, 116, 118, 120, 122, 124, 126, 128 }, new[]
            {
                combined.PlayedMatches, combined.WonMatches, combined.LostMatches, combined.PlayedFriendlyMatches,
                combined.WonFriendlyMatches, combined.LostFriendlyMatches, combined.GatheredCoins, combined.BohnusCompleted,
                combined.CaughtBluffing, combined.FieldsHarvested
            });
            Assert.Equal(1300, combined.HighestELOScore);
            // The current rating is the match result's, below its highest.
            Assert.Equal(secondElo - 50, combined.CurrentELOScore);
        }
    }
}
