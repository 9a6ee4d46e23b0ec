/*
 * Checks the utility helpers, each against results worked out by hand. These include weighted
 * random choice over fixed or computed weights, LINQ-style Min, Max, Random and IndexOf, Memo
 * caching, table formatting, and the vector, color, rect and transform extensions. Where a
 * generator is passed in, it receives the range to draw from and its return value is the draw.
 * This lets each test pin a draw and check which item the cumulative weights give.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

public class UtilityTests
{
    [Fact]
    public void WeightedChoiceWithUnityRandomFavoursTheHeavierItem()
    {
        // The seed makes the 100 draws repeat from run to run. The ranges still leave room around
        // the 9-in-10 odds.
        Random.InitState(7);
        var list = new WeightedList<string> { { 1, "light" }, { 9, "heavy" } };
        var custom = new CustomWeightedList<string>(new List<string> { "l", "hhhhhhhhh" });
        int heavy = 0, customHeavy = 0, utilHeavy = 0;
        for (var draw = 0; draw < 100; draw++)
        {
            heavy += list.GetRandomValue() == "heavy" ? 1 : 0;
            // Here the weight comes from the selector, the word's length, so the two words weigh 1
            // and 9.
            customHeavy += custom.GetRandomValue(word => word.Length) == "hhhhhhhhh" ? 1 : 0;
            // The returned index is 0 or 1, so adding it counts the heavy draws.
            utilHeavy += WeightedListUtil.GetRandomWeightIndex(new[] { 1, 9 }, Random.Range);
        }
        Assert.InRange(heavy, 70, 95);
        Assert.InRange(customHeavy, 80, 98);
        Assert.InRange(utilHeavy, 70, 95);
        // A zero weight is never drawn.
        Assert.Equal("heavy", new WeightedList<string> { { 0, "never" }, { 1, "heavy" } }.GetRandomValue());
        // The zero-weight item has no share of the range and is skipped.
        Assert.Equal(1, WeightedListUtil.GetRandomWeightIndex(new[] { 0, 1 }, Random.Range));
    }

    [Fact]
    public void WeightedChoiceWithAGivenGeneratorWalksTheWeightsAndGivesMinusOneWithNoItems()
    {
        var list = new WeightedList<string> { { 2, "a" }, { 0, "b" }, { 3, "c" } };
        (int, int) asked = default;
        // The total of 2, 0 and 3 is 5, so the generator is asked for a draw from 0 to 5. A draw
        // of 1 falls below the first bound of 2 and gives index 0.
        Assert.Equal(0, list.GetRandomWeightIndex((min, max) => { asked = (min, max); return 1; }));
        Assert.Equal((0, 5), asked);
        // A draw of 2 is not below a's bound of 2. The bound after b is still 2, and c's is 5, so
        // c is chosen.
        Assert.Equal("c", list.GetRandomValue((min, max) => 2));
        Assert.Equal(-1, new WeightedList<string>().GetRandomWeightIndex((min, max) => 0));

        // With max 5, a draw of max - 1 gives 4, which falls in c's share, index 2.
        Assert.Equal(2, WeightedListUtil.GetRandomWeightIndex(new[] { 2, 0, 3 }, (min, max) => max - 1));
        Assert.Equal(2, WeightedListUtil.GetRandomWeightIndex(new[] { 2, 0, 3 }, (min, max) => 2));
        Assert.Equal(-1, WeightedListUtil.GetRandomWeightIndex(new int[0], (min, max) => 0));
        // With float weights the total is 2.0. A draw of max lands on the last bound and gives
        // index 1.
        Assert.Equal(1, WeightedListUtil.GetRandomWeightIndex(new[] { 1.5f, 0.5f }, (min, max) => max));
        // A draw of exactly 1.5, the first bound, still gives index 0, so float draws count a
        // bound as part of the item below it.
        Assert.Equal(0, WeightedListUtil.GetRandomWeightIndex(new[] { 1.5f, 0.5f }, (min, max) => 1.5f));
        Assert.Equal(-1, WeightedListUtil.GetRandomWeightIndex(new float[0], (min, max) => 0));

        var custom = new CustomWeightedList<string>(new List<string> { "aa", "bbbb" });
        // The lengths 2 and 4 give bounds of 2 and 6, so a draw of 2.5 picks "bbbb". A draw of
        // exactly 2 stays with index 0.
        Assert.Equal("bbbb", custom.GetRandomValue(word => word.Length, (min, max) => 2.5f));
        Assert.Equal(0, custom.GetRandomWeightIndex(word => word.Length, (min, max) => 2f));
    }

    [Fact]
    public void LinqExtensionsPickByScoreAndFindIndexes()
    {
        var words = new[] { "ccc", "a", "bb" };
        // Min and Max return the item with the smallest or largest score, not the score itself. On
        // a tie the first item wins, and on an empty sequence they return default.
        Assert.Equal("a", words.Min(word => word.Length));
        Assert.Equal("ccc", words.Max(word => word.Length));
        Assert.Contains(words.Random(), words);
        Assert.Equal(2, words.IndexOf("bb"));
        Assert.Equal(1, words.IndexOf(word => word.Length == 1));
    }

    [Fact]
    public void LinqExtensionsTakeTheFirstOnTiesDefaultWhenEmptyAndMinusOneForNullOrNoMatch()
    {
        var words = new[] { "x", "y", "zz", "ww" };
        Assert.Equal("x", words.Min(word => word.Length));
        Assert.Equal("zz", words.Max(word => word.Length));
        Assert.Null(new string[0].Min(word => word.Length));
        Assert.Null(new string[0].Max(word => word.Length));
        // Searching for null gives -1 even when the array holds a null.
        Assert.Equal(-1, new[] { "a", null }.IndexOf((string)null));
        Assert.Equal(-1, words.IndexOf("q"));
        Assert.Equal(-1, words.IndexOf(word => word.Length > 5));
    }

    [Fact]
    public void MemoComputesOnFirstRequestAndAgainAfterClearWithAndWithoutAHost()
    {
        var calls = 0;
        // The counter goes up only when the function runs, so equal results show a cached value.
        // After Clear, the next request computes again.
        var memo = new Memo<int>(() => ++calls);
        Assert.Equal(1, memo.GetValue());
        Assert.Equal(1, memo.GetValue());
        memo.Clear();
        Assert.Equal(2, memo.GetValue());

        // The host is passed to the function: 3 for "abc" plus the counter, now at 3, gives 6.
        // After Clear the counter is at 4, giving 7.
        var hosted = new Memo<string, int>("abc", host => host.Length + ++calls);
        Assert.Equal(6, hosted.GetValue());
        Assert.Equal(6, hosted.GetValue());
        hosted.Clear();
        Assert.Equal(7, hosted.GetValue());
    }

    [Fact]
    public void TableToStringPadsCellsAndWritesLongOnesInFull()
    {
        // Cells are padded to width 3 and each is followed by " | ". "long" is longer than 3 and
        // is written in full, and every row ends with the separator and a newline.
        var table = DebugTools.TableToString(3, new[] { new[] { "a", "bb" }, new[] { "long", "c" } });
        Assert.Equal($"a   | bb  | {Environment.NewLine}long | c   | {Environment.NewLine}", table);
    }

    [Fact]
    public void ExtensionsReplaceOnePartAndClampOrPickPoints()
    {
        var vector = new Vector3(1, 2, 3);
        Assert.Equal(new Vector3(9, 2, 3), vector.WithX(9));
        Assert.Equal(new Vector3(1, 9, 3), vector.WithY(9));
        Assert.Equal(new Vector3(1, 2, 9), vector.WithZ(9));
        var color = new Color(0.1f, 0.2f, 0.3f, 0.4f);
        Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 1), color.WithAlpha(1));
        Assert.Equal(new Color(1, 0, 0, 0.4f), color.WithRGB(Color.red));
        Assert.Equal(new Color(0.5f, 0.6f, 0.7f, 0.4f), color.WithRGB(0.5f, 0.6f, 0.7f));

        var rect = new Rect(0, 0, 2, 1);
        // Clamping moves (5, -1) onto the nearest point of the 2 by 1 rect, which is (2, 0).
        Assert.Equal(new Vector2(2, 0), rect.ClampPoint(new Vector2(5, -1)));
        var point = rect.RandomPoint();
        Assert.Equal(point, rect.ClampPoint(point));

        var transform = new GameObject("Moved").transform;
        // The Modify methods return the same transform, so calls can be chained.
        Assert.Same(transform, transform.ModifyPosition(position => position + Vector3.up));
        Assert.Equal(Vector3.up, transform.position);
        Assert.Same(transform, transform.ModifyLocalScale(scale => scale * 2));
        Assert.Equal(new Vector3(2, 2, 2), transform.localScale);
    }

    [Fact]
    public void Slerp2dInterpolatesTheLengthAndTurnsByTheSignedAngle()
    {
        // The length goes halfway from 1 to 2, giving 1.5, and the direction turns half of the
        // 90-degree signed angle, giving 45 degrees.
        var half = new Vector2(1, 0).Slerp2d(new Vector2(0, 2), 0.5f);
        Assert.Equal(1.5f, half.magnitude, 3);
        Assert.Equal(45f, Vector2.SignedAngle(new Vector2(1, 0), half), 1);
        // From the zero vector there is no angle to turn, and the result is the halfway point (0,
        // 1).
        Assert.Equal(new Vector2(0, 1), Vector2.zero.Slerp2d(new Vector2(0, 2), 0.5f));
    }
}
