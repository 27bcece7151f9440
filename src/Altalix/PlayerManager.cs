/*
 * Keeps the single in-memory Player, loaded lazily from PlayerPrefs as LitJson text, and applies
 * game changes to it. Props, experience and best score changes update the Player and announce it
 * with PlayerInfo on the context dispatcher; a level-up also sends PlayerLevelUp. Saving copies
 * the Player into a PlayerData entity, serializes it and writes it under one key. Loading falls
 * back to a new player when the stored data is missing or cannot be read, then repairs and saves
 * the result.
 */
using System;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace Altalix
{
    public class PlayerManager
    {
        // 内存里的玩家
        private Player _player;
        
        /// <summary>
        /// The PlayerPrefs key under which the whole player JSON is stored.
        /// </summary>
        private string playerDataKey = "PlayerData";

        [Inject]
        public GameOptions gameOptions { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject]
        public FormulaManager formulaManager { get; set; }

        public Player me
        {
            get { return GetPlayer(); }
        }

        /// <summary>
        /// 获取内存里的玩家，如果需要，从硬盘读取。
        /// </summary>
        /// <returns></returns>
        public Player GetPlayer()
        {
            // 内存里没有玩家，从硬盘加载玩家
            if (_player == null)
            {
                // Loaded only once; later calls return the same instance, so every method below
                // changes shared state.
                _player = LoadPlayer();
            }

            return _player;
        }

        /// <summary>
        /// 获取道具数量
        /// </summary>
        /// <param name="propType"></param>
        /// <returns></returns>
        public int GetPropCount(PropType propType)
        {
            var me = this.me;
            if (propType == PropType.MinimumHammer)
            {
                return me.prop3Count;
            }
            else if (propType == PropType.CustomHammer)
            {
                return me.prop4Count;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 消费道具
        /// </summary>
        /// <param name="propType"></param>
        public void CostProp(PropType propType)
        {
            var me = this.me;
            var sub = -1;
            if (propType == PropType.MinimumHammer)
            {
                // A hammer count is decremented only if it stays non-negative, so spending at 0
                // leaves it at 0. PlayerInfo is dispatched either way, and nothing is written to
                // PlayerPrefs here.
                if (me.prop3Count + sub >= 0)
                    me.prop3Count += sub;
            }
            else if (propType == PropType.CustomHammer)
            {
                if (me.prop4Count + sub >= 0)
                    me.prop4Count += sub;
            }

            dispatcher.Dispatch(AltalixEventType.PlayerInfo, me);
        }
        /// <summary>
        /// 增加道具
        /// </summary>
        /// <param name="propItem"></param>
        public void AddProp(PropInfo propItem)
        {
            var me = this.me;
            if (propItem.type == PropType.Coin)
            {
                me.coin += propItem.number;
            }
            else if (propItem.type == PropType.RedGiftBalance)
            {
                // A red gift balance is not kept on the player, so this returns without
                // dispatching PlayerInfo.
                return;
            }
            else if (propItem.type == PropType.MinimumHammer)
            {
                // The long amount is cast to int for the hammer counters.
                me.prop3Count += (int)propItem.number;
            }
            else if (propItem.type == PropType.CustomHammer)
            {
                me.prop4Count += (int)propItem.number;
            }

            // Types without a branch fall through here and dispatch PlayerInfo with the player
            // unchanged.
            dispatcher.Dispatch(AltalixEventType.PlayerInfo, me);
        }

        /// <summary>
        /// 经验值增加
        /// </summary>
        /// <param name="deltaExp"></param>
        public void AddExp(int deltaExp)
        {
            Player me = this.me;
            me.exp += deltaExp;
            var levelUp = false;
            // At most one level is gained per call and the excess is dropped. For example, exp 90
            // with maxExp 100 plus 30 gives a new level with exp 0, not 20.
            if (me.exp >= me.maxExp)
            {
                me.level++;
                me.exp = 0;
                me.maxExp = formulaManager.GetMaxExp(me.level);
                levelUp = true;
            }

            // PlayerInfo goes out before PlayerLevelUp, so the level bar is already updated when
            // the level-up popup is queued.
            dispatcher.Dispatch(AltalixEventType.PlayerInfo, me);
            if (levelUp)
            {
                dispatcher.Dispatch(AltalixEventType.PlayerLevelUp, me);
            }

            SavePlayer();
        }

        /// <summary>
        /// 更新游戏内存里的玩家数据
        /// </summary>
        /// <param name="gameData"></param>
        public void UpdateGameData(GameData gameData)
        {
            Player me = this.me;
            me.currentGameData = gameData;
            var updateBestScore = false;
            if (gameData.score > me.bestScore)
            {
                me.bestScore = gameData.score;
                updateBestScore = true;
            }

            // PlayerInfo is sent only for a new best score, but the game data is saved on every
            // call.
            if (updateBestScore)
            {
                dispatcher.Dispatch(AltalixEventType.PlayerInfo, me);
            }

            SavePlayer();
        }

        /// <summary>
        /// 保存游戏内存里的玩家数据
        /// </summary>
        public void SavePlayer()
        {
            SavePlayer(me);
        }

        /// <summary>
        /// 保存自定义玩家数据
        /// </summary>
        /// <param name="mPlayer"></param>
        public void SavePlayer(Player mPlayer)
        {
            // updatedAt uses local time and is set on the passed player before copying, so the
            // caller's object is changed too.
            mPlayer.updatedAt = DateTime.Now;
            var playerData = ConvertPlayerModelToEntity(mPlayer);
            var encodedData = JsonMapper.ToJson(playerData);
            Debug.LogFormat("[Player] Save encodedData: {0}", encodedData);
            // Only PlayerPrefs.SetString is called here; when it reaches disk depends on Unity's
            // PlayerPrefs saving.
            PlayerPrefs.SetString(playerDataKey, encodedData);
        }

        /// <summary>
        /// 从硬盘加载玩家数据
        /// </summary>
        /// <returns></returns>
        private Player LoadPlayer()
        {
            PlayerData playerData = null;
            Player player = null;

            try
            {
                playerData = LoadPlayerData();
                // Any exception while reading or converting is logged, and the player falls back
                // to a new one below.
                player = ConvertPlayerEntityToModel(playerData);
            }
            catch (Exception e)
            {
                Debug.LogFormat("[Player] ConvertPlayerEntityToModel error: {0}", e.Message);
            }

            if (player == null)
            {
                player = CreateNewPlayer();
            }

            // Both loaded and new players are repaired and saved immediately, so malformed stored
            // data is replaced by valid JSON.
            RepairPlayer(player);
            SavePlayer(player);
            return player;
        }

        /// <summary>
        /// 从硬盘读取玩家数据实体
        /// </summary>
        /// <returns></returns>
        private PlayerData LoadPlayerData()
        {
            var rawData = PlayerPrefs.GetString(playerDataKey);
            PlayerData decodeData = null;

            // Empty or whitespace data and JSON that fails to parse both give null.
            if (!string.IsNullOrWhiteSpace(rawData))
            {
                try
                {
                    decodeData = JsonMapper.ToObject<PlayerData>(rawData);
                }
                catch (Exception e)
                {
                    Debug.LogWarningFormat("Load player data error {0}", e.Message);
                }
            }

            Debug.LogFormat("[Player] Load \nrawData: {0} \ndecodeData: {1}", rawData, decodeData);
            return decodeData;
        }

        /// <summary>
        /// 修复玩家数据
        /// </summary>
        /// <param name="mPlayer"></param>
        private void RepairPlayer(Player mPlayer)
        {
            if (mPlayer == null)
            {
                return;
            }

            //检查必要的数据是否完整
            if (mPlayer.coin < 0) mPlayer.coin = 0;
            if (mPlayer.level < 1) mPlayer.level = 1;
            if (mPlayer.exp < 0) mPlayer.exp = 0;

            // maxExp is always recomputed from the level, so any stored maxExp is ignored.
            mPlayer.maxExp = formulaManager.GetMaxExp(mPlayer.level);
        }

        /// <summary>
        /// 创建全新玩家数据
        /// </summary>
        /// <returns></returns>
        private Player CreateNewPlayer()
        {
            Player player = new Player();
            // Only the starting hammers come from gameOptions; RepairPlayer later raises a default
            // level below 1 to 1.
            player.prop3Count = gameOptions.firstProp3;
            player.prop4Count = gameOptions.firstProp4;
            return player;
        }

        private Player ConvertPlayerEntityToModel(PlayerData source)
        {
            Player target = new Player();
            // The conversions copy values through BeanUtils.CopyProperties, so the field sets of
            // Player and PlayerData must line up for data to persist.
            BeanUtils.CopyProperties(source, target, true);
            return target;
        }

        private PlayerData ConvertPlayerModelToEntity(Player source)
        {
            PlayerData target = new PlayerData();
            BeanUtils.CopyProperties(source, target, true);
            return target;
        }
    }
}
