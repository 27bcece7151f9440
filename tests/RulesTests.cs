/*
 * Checks the drop game's block rules directly on its classes, reaching private members by
 * reflection with Hidden. MakeBlock writes BlockView's private _num. Rule builds a BlockGenRuleDef
 * from number/weight pairs. The game test reads AltalixGame's private blocks table and calls
 * GetHighestRowToShoot. Random draws are checked by sampling 400 numbers and bounding their share.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Altalix;
using UnityEngine;
using Xunit;

/// <summary>
/// The drop game's rules, through the game's own classes.
/// </summary>
public class RulesTests
{
    /// <summary>
    /// Non-public instance members, used for every reflected field and method here.
    /// </summary>
    private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// A block view holding a number; its field is set directly, so no number texture is drawn.
    /// </summary>
    private static BlockView MakeBlock(int num)
    {
        var view = new GameObject("Block").AddComponent<BlockView>();
        typeof(BlockView).GetField("_num", Hidden).SetValue(view, num);
        return view;
    }

    /// <summary>
    /// numAndWeight must hold pairs: Rule(5, 1, 1, 2, 3) gives ball 1 with weight 1 and ball 2 with
    /// weight 3.
    /// </summary>
    private static BlockGenRuleDef Rule(int maxBlockNum, params int[] numAndWeight)
    {
        var balls = new List<MissionStartBall>();
        for (var i = 0; i < numAndWeight.Length; i += 2) balls.Add(new MissionStartBall(numAndWeight[i], numAndWeight[i + 1]));
        return new BlockGenRuleDef { maxBlockNum = maxBlockNum, startBalls = balls };
    }

    [Fact]
    public void GeneratorDrawsByTheRuleForTheTablesHighestNumber()
    {
        // With highestNum 3, the max-5 rule is used. Ball 2 has weight 3 of 4, so about 0.75 of
        // draws, inside 0.6 to 0.9. With 8 or 30, only 7 comes out.
        var generator = new BlockGenerator { ruleDefs = new[] { Rule(10, 7, 1), Rule(5, 1, 1, 2, 3) } };
        generator.highestNum = 3;
        var low = Enumerable.Range(0, 400).Select(_ => generator.NextNum()).ToList();
        Assert.Equal(new[] { 1, 2 }, low.Distinct().OrderBy(n => n));
        Assert.InRange(low.Count(n => n == 2) / 400.0, 0.6, 0.9);
        generator.highestNum = 8;
        Assert.Equal(7, generator.NextNum());
        generator.highestNum = 30;
        Assert.Equal(7, generator.NextNum());
        generator.OnReset();
        Assert.Equal(0, generator.highestNum);
        Assert.InRange(generator.NextNum(), 1, 2);
    }

    [Fact]
    public void GameFindsEqualNeighboursAndFullColumns()
    {
        var game = new AltalixGame();
        var table = (BlockTable)typeof(AltalixGame).GetField("blocks", Hidden).GetValue(game);
        var centre = MakeBlock(4);
        table[2, 1] = centre;
        table[1, 1] = MakeBlock(4);
        table[3, 1] = MakeBlock(5);
        table[2, 0] = MakeBlock(4);
        table[2, 2] = MakeBlock(4);
        // (3,1) holds 5 and is left out. Matches come back as left, then row above, then row
        // below. A block that is not in the table has none.
        var neighbours = game.SameNumOfBlock(centre);
        Assert.Equal(new[] { new Vector2(1, 1), new Vector2(2, 2), new Vector2(2, 0) }, neighbours);
        Assert.Empty(game.SameNumOfBlock(MakeBlock(4)));
        Assert.Equal(5, game.GetTableBlockCount());
        Assert.Equal(4, game.GetTableMinBlockNum());

        var highestRowToShoot = typeof(AltalixGame).GetMethod("GetHighestRowToShoot", Hidden);
        // Column 2 has rows 0 to 2 filled, so row 3 is next. Column 0 filled in all 7 rows gives
        // -1.
        Assert.Equal(3, highestRowToShoot.Invoke(game, new object[] { 2 }));
        for (var row = 0; row < 7; row++) table[0, row] = MakeBlock(row + 1);
        Assert.Equal(-1, highestRowToShoot.Invoke(game, new object[] { 0 }));
    }
}
