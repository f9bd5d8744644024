using System.Linq;
using Stacking;
using Xunit;

namespace Tests.Table
{
    /// <summary>
    /// The pot and bet chip stacks: StackingArea.UpdateStacks(amount, bigBlind) asks
    /// ChipStackHelper.GetStacks(amount, bigBlind) with the default stack count and height (2 x 10).
    /// </summary>
    public class ChipStackTests
    {
        private static string[] Describe(ChipGroup group) =>
            group.ChipStackList
                .Select(s => string.Join(" ", s.ChipsList.Select(c => $"{c.Denominator}x{c.Count}")))
                .ToArray();

        [Fact]
        public void SampleAmountIsSplitLargestFirstOverTwoStacks()
        {
            var group = ChipStackHelper.GetStacks(7526, 10);

            Assert.Equal(new[] { "5000x1 1000x2 100x3", "100x2 10x3" }, Describe(group));
        }

        [Theory]
        [InlineData(7524, "5000x1 1000x2 100x2", "100x3 10x2")] // 4 left over is 40% of a 10 chip: dropped
        [InlineData(7525, "5000x1 1000x2 100x3", "100x2 10x3")] // 5 left over is 50%: one more 10 chip
        [InlineData(3, "10x1", "")]                            // below the smallest chip: one smallest chip
        public void LeftOverChipsRoundAboveFortyNinePercent(double amount, string first, string second)
        {
            Assert.Equal(new[] { first, second }, Describe(ChipStackHelper.GetStacks(amount, 10)));
        }

        [Theory]
        [InlineData(999990)]    // 30 chips by the greedy split
        [InlineData(250000010)] // 26 chips, 25 of them the largest
        public void ChipsBeyondTheStackSpaceAreRoundedIntoIt(double amount)
        {
            var group = ChipStackHelper.GetStacks(amount, 10);

            Assert.Equal(2, group.ChipStackList.Length);
            Assert.All(group.ChipStackList, s => Assert.InRange(s.ChipsList.Sum(c => c.Count), 1, 10));
        }
    }
}
