/*
 * Declares the data shapes for game metadata. Raw classes receive the mapped JSON and keep their
 * source node, and typed def classes are filled from those nodes. GameOptions holds code defaults
 * that metadata entries with matching ids replace. Mission helpers clamp ball-size lookups and
 * scan start balls.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LitJson;
using Mmo;

/// <summary>
/// Id is the metadata option id whose value replaces the marked GameOptions field; GameDefManager
/// finds these by reflection.
/// </summary>
public class GameOptionAttr : Attribute
{
	public GameOptionAttr()
	{
	}

	public GameOptionAttr(int id)
	{
		Id = id;
	}

	public int Id { get; set; }
}

/// <summary>
/// The initializers are the values used when metadata lacks an id; only public fields carrying
/// GameOptionAttr can be overridden.
/// </summary>
public class GameOptions
{
	//100X
	[GameOptionAttr(1001)] public int firstCoin = 20;
	[GameOptionAttr(1002)] public int adAddCoin = 3;
	[GameOptionAttr(1003)] public int trainingSuccessCoin = 0;
	[GameOptionAttr(1004)] public int trainingAgainCoin = 1;
	[GameOptionAttr(1005)] public int coinMax = 50;
	[GameOptionAttr(1006)] public int coinRecoveryPeriodTime = 60;
	[GameOptionAttr(1007)] public int coinRecoveryValue = 1;

	//30X
	[GameOptionAttr(3001)] public int dpDailyTimes = 3;
	[GameOptionAttr(3002)] public int dpDailySupplyTimes = 10;
	[GameOptionAttr(3003)] public int dpMaxLevel = 20;
	/// <summary>
	/// Set from metadata by converting the option's string to int[].
	/// </summary>
	[GameOptionAttr(3004)] public int[] dpRewards = {2, 3, 5, 5, 15, 6, 20, 10};

	//40x
	[GameOptionAttr(4001)] public int giveUpAdPeriod = 2;

	/// <summary>
	/// These fields have no GameOptionAttr, so metadata never changes them.
	/// </summary>
	public int firstProp3=2;
	public int firstProp4=2;

	public int addAddProp3=3;

	public int addAddProp4=3;

	public int againRemoveTopLines=4;

	public int passMissionAdPeriod=1;
}

/// <summary>
/// __SourceData__ keeps the JSON node the record came from, so fields beyond the declared
/// properties stay reachable.
/// </summary>
public class RawDefBased
{
	public JsonData __SourceData__;
}

public class RawDefOption : RawDefBased
{
	public int id { get; set; }
	public object value { get; set; }
}

public class RawDefMission : RawDefBased
{
	public int id { get; set; }
	public object goalBallId { get; set; }
	public object lowBallId { get; set; }
}

public class RawDefBall : RawDefBased
{
	public int id { get; set; }
	public object value { get; set; }
	public object displayValue { get; set; }
	public object rewardExp { get; set; }
	public object rewardScore { get; set; }
	public object meshImg { get; set; }
	public object meshColor { get; set; }
}

public class RawDefBallSize : RawDefBased
{
	public int id { get; set; }
	public object sizeRatio { get; set; }
}

public class RawDefStrings : RawDefBased
{
	public string code { get; set; }
	public string zhcnValue { get; set; }
	public string enValue { get; set; }
}

/// <summary>
/// parseRawMetadataLib attaches source nodes to most of these lists, but not to balls, ballSizes or
/// strings.
/// </summary>
public class RawDefMetadataLib : RawDefBased
{
	public List<RawDefOption> options { get; set; }
	public List<RawDefMission> missions { get; set; }
	public List<RawDefBall> balls { get; set; }
	public List<RawDefBallSize> ballSizes { get; set; }
	public List<RawDefBased> playerLevels { get; set; }

	public List<RawDefBased> shopItems { get; set; }
	public List<RawDefBased> shopPrices { get; set; }

	public List<RawDefBased> skins { get; set; }
	public List<RawDefStrings> strings { get; set; }

	public List<RawDefBased> turnTable { get; set; }
	public List<RawDefBased> rewardBox { get; set; }

	public List<RawDefBased> songs { get; set; }
	public List<RawDefBased> bandMembers { get; set; }
	public List<RawDefBased> prizeWheelItems { get; set; }
	public List<RawDefBased> blockGenRules { get; set; }
}

public class PrizeWheelItemDef : BasedDef
{
	public int rewardType { get; set; }
	public long rewardNumber { get; set; }
	public int weight { get; set; }
}

public class ShopPriceDef : BasedDef
{
	public int Type { get; set; }

	public int BuyCount { get; set; }

	public int Price { get; set; }

}

public class MissionDef : BasedDef
{
	public int GoalBallId { get; set; }

	public int LowBallId { get; set; }

	public List<MissionStartBall> StartBalls;

	[NonSerialized]
	float[] _sizeRatiosAsc;

	public int HighBallId
	{
		get { return GoalBallId; }
	}

	public float[] SizeRatiosAsc
	{
		get { return _sizeRatiosAsc; }
		set { _sizeRatiosAsc = value; }
	}

	/// <summary>
	/// The index is the ball's offset above LowBallId, clamped into the array. With LowBallId 2 and
	/// ratios {0.5, 0.6, 0.7}: ball 3 gives 0.6, ball 9 gives 0.7, ball 1 gives 0.5; with no ratios
	/// the result is 1.
	/// </summary>
	public float GetBallSizeRatio(int ballId)
	{
		int index = ballId - LowBallId;
		float ratio = 1f;
		if (index < 0)
		{
			index = 0;
		}
		if (_sizeRatiosAsc != null && _sizeRatiosAsc.Length > 0)
		{
			if (index > _sizeRatiosAsc.Length - 1)
			{
				index = _sizeRatiosAsc.Length - 1;
			}
			ratio = _sizeRatiosAsc[index];
		}
		return ratio;
	}

	/**
	 * 获取本任务创建的球的最大值（只考虑起始球，不考虑随机球）
	 * */
	public int GetMaxCreatBall(){
		// Starts at 0, so an empty StartBalls yields 0.
		int max = 0;
		foreach (MissionStartBall startBall in StartBalls)
		{
			max = Math.Max(max, startBall.BallId);
		}
		return max;
	}

	/**
	 * 获取本任务创建的球的最小值（只考虑起始球，不考虑随机球）
	 * */
	public int GetMinCreatBall(){
		// Starts at int.MaxValue, which is also the result for an empty list.
		int min = int.MaxValue;

		foreach (MissionStartBall startBall in StartBalls)
		{
			min = Math.Min(min, startBall.BallId);
		}
		return min;
	}

	public override string ToString()
	{
		StringBuilder buffer = new StringBuilder();
		buffer.Append("MissionDef {");
		buffer.Append(string.Format("[MissionDef Id={0, 3}, GoalBallId={1, 3}, HighBallId={2, 3}]", id, GoalBallId, HighBallId));
		buffer.Append(CollectionUtils.ToString(StartBalls, ","));
		buffer.Append("}");

		return buffer.ToString();
	}
}

/// <summary>
/// InitializeBlockGenRules builds one from each next_i_n/next_i_w pair whose values are both
/// positive.
/// </summary>
public class MissionStartBall
{
	int _ballId;
	int _weight;

	public int BallId
	{
		get { return _ballId; }
		set { _ballId = value; }
	}

	public int Weight
	{
		get { return _weight; }
		set { _weight = value; }
	}



	public MissionStartBall(int ballId, int weight)
	{
		_ballId = ballId;
		_weight = weight;
	}

	public override string ToString()
	{
		return string.Format("[StartBall BallId={0}, Weight={1}]", BallId, Weight);
	}

}

public class SongDef: BasedDef
{

	public string name;

	public string resPath;
}

public class PlayerLevelDef : BasedDef
{
	public long LevelUpExp { get; set; }
}
