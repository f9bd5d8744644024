extern alias TableClient;
using System.Linq;
using System.Reflection;
using Stacking;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ChipComponent = TableClient::_PROJECT_NEW.Components.ChipsStack.Chip;
using ChipPool = TableClient::_PROJECT_NEW.Components.ChipsStack.ChipPool;
using ChipSpriteMapping = TableClient::ChipSpriteMapping;
using StackingArea = TableClient::_PROJECT_NEW.Components.ChipsStack.StackingArea;
using TableDataManager = TableClient::TableDataManager;

namespace Tests.Table
{
    /// <summary>
    /// The pot and bet chip stacks: StackingArea.UpdateStacks(amount, bigBlind) asks
    /// ChipStackHelper.GetStacks(amount, bigBlind) with the default stack count and height (2 x 10)
    /// and draws one pooled chip per chip, with the sprite of its denomination.
    /// </summary>
    public class ChipStackTests
    {
        private static string[] Describe(ChipGroup group) =>
            group.ChipStackList
                .Select(s => string.Join(" ", s.ChipsList.Select(c => $"{c.Denominator}x{c.Count}")))
                .ToArray();

        private static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        [Fact]
        public void StackingAreaDrawsTheSampleAmountLargestChipFirst()
        {
            TableDataManager.GameBigBlind = 10;

            // The chip prefab and its pool, as the table scene holds them.
            var chipPrefab = new GameObject("Chip", typeof(RectTransform));
            SetField(chipPrefab.AddComponent<ChipComponent>(), "chipImage", chipPrefab.AddComponent<Image>());
            new GameObject("ChipPool").AddComponent<ChipPool>().chipUIPrefab = chipPrefab;

            // Classic chip sprites, one per denomination in big blinds, named after the chip value at a big blind of 10.
            var mapping = ScriptableObject.CreateInstance<ChipSpriteMapping>();
            mapping.denominationSpritesClassic = new[] { 1.0, 5.0, 10.0, 100.0, 500.0 }
                .Select(bb =>
                {
                    var sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero);
                    sprite.name = (bb * 10).ToString();
                    return new ChipSpriteMapping.DenominationSprite { Denomination = bb, ChipSprite = sprite };
                })
                .ToArray();

            var areaObject = new GameObject("StackingArea", typeof(RectTransform));
            areaObject.SetActive(false);
            var area = areaObject.AddComponent<StackingArea>();
            area.stacksTransforms = new[] { new GameObject("Stack1").transform, new GameObject("Stack2").transform };
            SetField(area, "chipSpriteData", mapping);
            areaObject.SetActive(true);

            area.UpdateStacks(7526, 10f);

            string Chips(Transform stack) => string.Join(" ",
                Enumerable.Range(0, stack.childCount).Select(i => stack.GetChild(i).GetComponent<Image>().sprite.name));
            Assert.Equal("5000 1000 1000 100 100 100", Chips(area.stacksTransforms[0]));
            Assert.Equal("100 100 10 10 10", Chips(area.stacksTransforms[1]));
        }

        [Theory]
        [InlineData(7524, "5000x1 1000x2 100x2", "100x3 10x2")] // 4 left over is 40% of a 10 chip: dropped
        [InlineData(7525, "5000x1 1000x2 100x3", "100x2 10x3")] // 5 left over is 50%: one more 10 chip
        [InlineData(3, "10x1", "")]                            // below the smallest chip: one smallest chip
        public void LeftOverChipsRoundAboveFortyNinePercent(double amount, string first, string second)
        {
            Assert.Equal(new[] { first, second }, Describe(ChipStackHelper.GetStacks(amount, 10)));
        }

        [Fact]
        public void ChipsRoundedIntoTheStackSpaceStillAddUpToTheAmount()
        {
            // 23 chips by the greedy split at a float big blind, as StackingArea passes it; rounding brings them to 20.
            float bigBlind = 0.02f;
            var group = ChipStackHelper.GetStacks(835.98, bigBlind);

            Assert.InRange(group.ChipStackList.Sum(s => s.ChipsList.Sum(c => c.Denominator * c.Count)), 835.98 - bigBlind, 835.98 + bigBlind);
        }

        [Theory]
        [InlineData(999990)]    // 30 chips by the greedy split
        [InlineData(250000010)] // 26 chips, 25 of them the largest
        [InlineData(4724.4, 0.001f)] // 35 chips, 26 after rounding: capped at 20 of the largest
        public void ChipsBeyondTheStackSpaceAreRoundedIntoIt(double amount, float bigBlind = 10)
        {
            var group = ChipStackHelper.GetStacks(amount, bigBlind);

            Assert.Equal(2, group.ChipStackList.Length);
            Assert.All(group.ChipStackList, s => Assert.InRange(s.ChipsList.Sum(c => c.Count), 1, 10));
        }
    }
}
