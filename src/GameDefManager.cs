/*
 * Loads the game's JSON metadata text asset and turns it into typed definition objects that the
 * rest of the game queries. Initialize parses the text twice: once into RawDefMetadataLib, where
 * each raw item is paired with its JSON node, and once into a raw JsonData tree. It then runs the
 * per-section initializers, which copy node properties onto def objects, and merges game options
 * onto code defaults by reflection over GameOptionAttr ids. Last, it logs a debug dump and builds
 * a table keyed by entity type from the raw tree. The lookup methods read fields that stay unset
 * until Initialize has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using Mmo;

public class GameDefManager
{
	/// <summary>
	/// Each constructed instance overwrites this static, so it refers to the most recently created
	/// manager.
	/// </summary>
	private static GameDefManager _sharedInstance;
	/// <summary>
	/// BuildData reads the top-level keys of this tree, so it must be set before
	/// InitializeEntityTable runs.
	/// </summary>
	private JsonData rawJsonData;
	public GameDefManager()
	{
		_sharedInstance = this;
	}

	/// <summary>
	/// Passed to Resources.Load, which takes a path under a Resources folder without file
	/// extension; set it before calling Initialize.
	/// </summary>
	string _resourceLocation = "Config/metadata";

	public string resourceLocation
	{
		get { return _resourceLocation; }
		set { _resourceLocation = value; }
	}

	IList<MissionDef> _missionDefs;

	RawDefMetadataLib _rawDefMetadataLib;

	IDictionary<int, string> _gameOptionPairs;

	GameOptions _gameOptions;

	IList<BallDef> _ballDefs;

	/// <summary>
	/// Lowest and highest ids found in playerLevels; both stay 0 when that section is empty.
	/// </summary>
	int _lowPlayerLevel;
	int _highPlayerLevel;

	IDictionary<int, PlayerLevelDef> _playerLevelDefs;

	IList<SongDef> _songDefs;

	IList<BandMemberDef> _bandMemberDefs;

	IList<PrizeWheelItemDef> _prizeWheelItems;

	IList<BlockGenRuleDef> _blockGenRules;


	public IList<SongDef> songDefs
	{
		get { return _songDefs; }
	}

	public IList<BandMemberDef> bandMemberDefs
	{
		get { return _bandMemberDefs; }
	}

	public IList<PrizeWheelItemDef> prizeWheelItems
	{
		get { return _prizeWheelItems; }
	}

	public IList<BlockGenRuleDef> blockGenRules
	{
		get { return _blockGenRules; }
	}

	IDictionary<int, IntWeightGroupRandom<int>> _missionStartBallRandomMap = new Dictionary<int, IntWeightGroupRandom<int>>();

	float[] _ballSizeFactorsAsc = { 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f };

	
	/// <summary>
	/// Registers which top-level JSON keys map to which entity types, then fills dataTable and logs
	/// it.
	/// </summary>
	void InitializeEntityTable()
	{
		AddOption(typeof(BallDef), "cards");
		AddOption(typeof(SongDef), "songs");

		BuildData();
		dumpEntityTable();
	}
	
	List<MetaOption> options = new List<MetaOption>();
	
	void AddOption(System.Type entityClass, string path)
	{
		options.Add(new MetaOption()
		            {entityClass = entityClass, path = path});
	}
	
	/// <summary>
	/// A type is absent here when its key is missing from the JSON root.
	/// </summary>
	IDictionary<System.Type, IList> dataTable = new Dictionary<System.Type, IList>();
	void BuildData()
	{
		foreach (MetaOption each in options)
		{
			if (rawJsonData.Keys.Contains(each.path))
			{
				JsonData jsonItems = rawJsonData[each.path];
				// MakeGenericType builds the closed type at run time, e.g. List<SongDef> for the
				// "songs" option, so the list is strongly typed though the code only holds IList.
				IList list = (IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(each.entityClass));
				// A present key whose value is not an array still gets an empty list stored.
				if (jsonItems.IsArray)
				{
					foreach (JsonData item in jsonItems)
					{
						object entity = System.Activator.CreateInstance(each.entityClass);
						LitJsonUtils.CopyProperties(item, entity);
						list.Add(entity);
					}
				}
				dataTable[each.entityClass] = list;
			}
		}
	}

	public IList<T> findAll<T>()
	{
		return null;
	}

	public GameOptions gameOptions
	{
		get { return _gameOptions; }
	}

	/// <summary>
	/// An unknown id logs a warning and yields null rather than throwing.
	/// </summary>
	public string GetGameOptionString(int optionId)
	{
		if (_gameOptionPairs.ContainsKey(optionId))
		{
			return _gameOptionPairs[optionId];
		}
		else
		{
			Debug.LogWarning("[Metadata] Not found GameOption:" + optionId);
		}
		return null;
	}

	public int GetGameOptionInt(int optionId)
	{
		return ConvertUtils.ConvertTo<int>(GetGameOptionString(optionId));
	}

	/// <summary>
	/// Levels below the lowest defined one are raised to it; with levels starting at 1, a request
	/// for 0 returns level 1's def.
	/// </summary>
	public PlayerLevelDef GetPlayerLevelDef(int playerLevel)
	{
		if (playerLevel < _lowPlayerLevel)
		{
			playerLevel = _lowPlayerLevel;
		}
		if (_playerLevelDefs.ContainsKey(playerLevel))
		{
			return _playerLevelDefs[playerLevel];
		}
		else
		{
			PlayerLevelDef def = new PlayerLevelDef()
			{
				id = playerLevel
			};
			long expValue = (long)Mathf.Pow(2, playerLevel);
			if (expValue < 0)
			{
				expValue = long.MaxValue;
			}
			// A level missing from the map, such as one above the highest id, gets a fresh def
			// with the requested id and level 1's LevelUpExp, fetched through a recursive lookup.
			expValue = GetPlayerLevelDef(1).LevelUpExp;
			def.LevelUpExp = expValue;
			return def;
		}
	}

	public IEnumerable<RawDefStrings> GetStringItems()
	{
		if (_rawDefMetadataLib != null)
		{
			return _rawDefMetadataLib.strings;
		}
		return null;
	}

	/// <summary>
	/// Linear scan that returns the first def with a matching id, or null when none matches.
	/// </summary>
	public SongDef getSongDefById(int songId)
	{
		foreach (SongDef item in _songDefs)
		{
			if (item.id == songId)
			{
				return item;
			}
		}
		return null;
	}
	/// <summary>
	/// The result keeps the order and length of songIds; an id with no def leaves null at that
	/// index.
	/// </summary>
	public SongDef[] getSongDefs(int[] songIds)
	{
		if (songIds == null)
		{
			return null;
		}
		SongDef[] defs = new SongDef[songIds.Length];
		for (int i = 0; i < defs.Length; i++)
		{
			defs[i] = getSongDefById(songIds[i]);
		}
		return defs;
	}

	/// <summary>
	/// Order matters: parseRawMetadataLib attaches each JSON node before the initializers copy from
	/// it, and the entity table is built last from rawJsonData. If the asset is not found, the
	/// section initializers are skipped.
	/// </summary>
	public void Initialize()
	{
		TextAsset assetFile = Resources.Load(_resourceLocation) as TextAsset;
		if (assetFile != null)
		{
			string text = assetFile.ToString();
			RawDefMetadataLib rawDefLib = parseRawMetadataLib(text);

			rawJsonData = LitJson.JsonMapper.ToObject(text);
			_rawDefMetadataLib = rawDefLib;

			InitializeGameOption(rawDefLib.options);
			InitializePlayerLevels(rawDefLib.playerLevels);
			InitializeSongs(rawDefLib.songs);
			InitializeBandMembers(rawDefLib.bandMembers);
			InitializePrizeWheelItems(rawDefLib.prizeWheelItems);
			InitializeBlockGenRules(rawDefLib.blockGenRules);
		}
		dump();
		InitializeEntityTable();
	}

	/// <summary>
	/// SortedDictionary.Add throws on a duplicate level id.
	/// </summary>
	void InitializePlayerLevels(List<RawDefBased> rawItems){
		SortedDictionary<int, PlayerLevelDef> playerLevelMap = new SortedDictionary<int, PlayerLevelDef>();
		IList<PlayerLevelDef> PlayerLevelDefs=CollectionUtils.Collect( rawItems, (srcItem)=> {
			PlayerLevelDef def = new PlayerLevelDef()
			{
			};
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def);
			return def;
		});
		foreach (PlayerLevelDef def in PlayerLevelDefs)
		{
			playerLevelMap.Add(def.id, def);
		}
		_playerLevelDefs = playerLevelMap;
		// First and Last on the sorted map give the lowest and highest level ids; keys 1..60 give
		// 1 and 60.
		if (_playerLevelDefs.Count > 0){
			_lowPlayerLevel = playerLevelMap.First().Key;
			_highPlayerLevel = playerLevelMap.Last().Key;
		}
	}

	/// <summary>
	/// Starts from a GameOptions holding its code defaults and overwrites each attributed field
	/// whose id appears in metadata.
	/// </summary>
	void InitializeGameOption(List<RawDefOption> rawOptions)
	{
		IDictionary<int, string> optionPairs = new Dictionary<int, string>();
		GameOptions options;
		foreach (RawDefOption option in rawOptions)
		{
			// A repeated id keeps the last value, because the indexer overwrites.
			optionPairs[option.id] = System.Convert.ToString(option.value);
		}

		options = new GameOptions();
		System.Reflection.FieldInfo[] fields = typeof(GameOptions).GetFields();
		foreach (System.Reflection.FieldInfo field in fields)
		{
			// Fields without GameOptionAttr are never touched.
			object[] attrs = field.GetCustomAttributes(typeof (GameOptionAttr), false);
			if (attrs.Length > 0)
			{
				int optionId = ((GameOptionAttr) attrs[0]).Id;
				object codeValue = field.GetValue(options);
				if (optionPairs.ContainsKey(optionId))
				{
					// Converts to the field's own type; option 1001 with value "30" changes
					// firstCoin from 20 to 30.
					object metaValue = ConvertUtils.ConvertTo(optionPairs[optionId], field.FieldType);
					if (!ObjectUtils.NullSafeEquals(codeValue, metaValue))
					{
						field.SetValue(options, metaValue);
					}
				}
				else
				{
					Debug.Log(string.Format("[Metadata] GameOption not exists metadata id = {0}, codeValue = {1}.", optionId, codeValue));
				}
			}
		}
		this._gameOptionPairs = optionPairs;
		this._gameOptions = options;
	}

	/// <summary>
	/// Depends on appendSourceData having attached each item's JSON node.
	/// </summary>
	void InitializeSongs(List<RawDefBased> srcSongs)
	{
		TransformerFunc<RawDefBased, SongDef> func = (srcItem) =>
		{
			SongDef def = new SongDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def);
			return def;
		};
		_songDefs = CollectionUtils.Collect(srcSongs, func);
	}
	void InitializeBandMembers(List<RawDefBased> srcItems)
	{
		TransformerFunc<RawDefBased, BandMemberDef> func = (srcItem) =>
		{
			BandMemberDef def = new BandMemberDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def);
			return def;
		};
		_bandMemberDefs = CollectionUtils.Collect(srcItems, func);
	}

	void InitializePrizeWheelItems(List<RawDefBased> srcItems)
	{
		_prizeWheelItems = CollectionUtils.Collect(srcItems, (srcItem) =>
		{
			PrizeWheelItemDef def = new PrizeWheelItemDef();
			LitJsonUtils.CopyProperties(srcItem.__SourceData__, def);
			return def;
		});
	}

	/// <summary>
	/// Besides copying properties, reads up to five start-ball pairs from the keys
	/// next_1_n/next_1_w through next_5_n/next_5_w.
	/// </summary>
	void InitializeBlockGenRules(List<RawDefBased> srcItems)
	{
		_blockGenRules = CollectionUtils.Collect(srcItems, (srcItem) =>
		{
			BlockGenRuleDef def = new BlockGenRuleDef();
			JsonData srcData = srcItem.__SourceData__;
			LitJsonUtils.CopyProperties(srcData, def);
			List<MissionStartBall> startBalls = new List<MissionStartBall>();
			for (int i = 1; i <= 5; i++)
			{
				string ballIdKey = string.Format("next_{0}_n", i);
				string weightKey = string.Format("next_{0}_w", i);
				if (srcData.Keys.Contains(ballIdKey) && srcData.Keys.Contains(weightKey))
				{
					int ballId = LitJsonUtils.ToInt32(srcData[ballIdKey]);
					int weight = LitJsonUtils.ToInt32(srcData[weightKey]);
					// A pair counts only when both keys exist and both values are positive;
					// next_2_n=3 with next_2_w=0 is skipped, so startBalls can hold fewer than
					// five entries or none.
					if (ballId > 0 && weight > 0)
					{
						startBalls.Add(new MissionStartBall(ballId, weight));
					}
				}
			}
			def.startBalls = startBalls;
			return def;
		});
	}


	/// <summary>
	/// After typed mapping, attaches to each raw item its source JSON node, so later steps can copy
	/// fields the raw classes do not declare.
	/// </summary>
	RawDefMetadataLib parseRawMetadataLib(string text)
	{
		JsonData jsonRoot = JsonMapper.ToObject(text);
		RawDefMetadataLib lib = JsonMapper.ToObject<RawDefMetadataLib>(text);

		lib.__SourceData__ = jsonRoot;
		appendSourceData(jsonRoot["options"], lib.options);
		appendSourceData(jsonRoot["missions"], lib.missions);
		appendSourceData(jsonRoot["playerLevels"], lib.playerLevels);
		appendSourceData(jsonRoot["skins"], lib.skins);
		appendSourceData(jsonRoot["shopItems"], lib.shopItems);
		appendSourceData(jsonRoot["shopPrices"], lib.shopPrices);
		appendSourceData(jsonRoot["turnTable"], lib.turnTable);
		appendSourceData(jsonRoot["rewardBox"], lib.rewardBox);
		appendSourceData(jsonRoot["songs"], lib.songs);
		appendSourceData(jsonRoot["bandMembers"], lib.bandMembers);
		appendSourceData(jsonRoot["prizeWheelItems"], lib.prizeWheelItems);
		appendSourceData(jsonRoot["blockGenRules"], lib.blockGenRules);

		return lib;
	}

	/// <summary>
	/// Pairs items with nodes by index; when both are present but their counts differ, nothing is
	/// attached.
	/// </summary>
	void appendSourceData<T>(JsonData jsonItems, IList<T> items)where T : RawDefBased
	{
		if (jsonItems == null && items == null)
			return;
		if (jsonItems != null && jsonItems.Count != items.Count)
		{
			return;
		}
		for (int i = 0; i < jsonItems.Count; i++)
		{
			items[i].__SourceData__ = jsonItems[i];
		}
	}


	/// <summary>
	/// Orders defs by ascending id; Add throws when two defs share an id.
	/// </summary>
	IDictionary<int, E> AsMap<E>(IEnumerable<E> inputCollection) where E : BasedDef
	{
		IDictionary<int, E> map = new SortedDictionary<int, E>();
		foreach (E item in inputCollection)
		{
			map.Add(item.id, item);
		}
		return map;
	}

	/// <summary>
	/// Logs the loaded defs as one message, only in debug builds.
	/// </summary>
	void dump()
	{
		if (!Debug.isDebugBuild)
			return;
		StringBuilder buffer = new StringBuilder();
		buffer.Append("[Metadata] Dump \n");
		buffer.Append("#################  nMissionDefs ################# \n");
		buffer.Append(CollectionUtils.ToString(_missionDefs, "\n"));
		buffer.Append("\n\n");

		buffer.Append("#################  GameOptions Value ################# \n");
		buffer.Append(CollectionUtils.ToString(_gameOptionPairs, "\n"));
		buffer.Append("\n\n");

		buffer.Append("#################  GameOptions Obj ################# \n");
		buffer.Append(ObjectUtils.ToStringReflection(_gameOptions));
		buffer.Append("\n\n");

		buffer.Append("#################  Prize Wheel Items ################# \n");
		buffer.Append(CollectionUtils.ToString(_prizeWheelItems, "\n"));
		buffer.Append("\n\n");

		buffer.Append("#################  Songs ################# \n");
		buffer.Append(CollectionUtils.ToString(_songDefs, "\n"));
		buffer.Append("\n\n");

		buffer.Append("#################  Band Members ################# \n");
		buffer.Append(CollectionUtils.ToString(_bandMemberDefs, "\n"));
		buffer.Append("\n\n");

		Debug.Log(buffer);
	}

	/// <summary>
	/// Logs each dataTable list under its type's full name, also only in debug builds.
	/// </summary>
	void dumpEntityTable()
	{
		if (!Debug.isDebugBuild)
			return;
		StringBuilder buffer = new StringBuilder();
		buffer.Append("[Metadata] Dump 2 \n");
		foreach (KeyValuePair<System.Type, IList> entry in dataTable)
		{
			buffer.Append("#################  " + entry.Key.FullName + " ################# \n");
			buffer.Append(CollectionUtils.ToString(entry.Value, "\n"));
			buffer.Append("\n\n");
		}
		Debug.Log(buffer);
	}
}
