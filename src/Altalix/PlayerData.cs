/*
 * Plain data holders for a player's progress, currency, scores and prop counts, with the
 * in-progress game nested as a GameData.
 */
using System;
using System.Collections.Generic;

namespace Altalix
{
    public class PlayerData
    {
        /// <summary>
        /// Both timestamps stay DateTime.MinValue until assigned, since nothing here sets them.
        /// </summary>
        public DateTime createdAt { get; set; }
        public DateTime updatedAt { get; set; }
        
        public int level { get; set; }
        public long exp { get; set; }
        public long maxExp { get; set; }
        public long coin { get; set; }
        public long score { get; set; }
        public long bestScore { get; set; }

        public int prop3Count { get; set; }
        public int prop4Count { get; set; }

        /// <summary>
        /// 当前正在游玩的游戏数据
        /// </summary>
        public GameData currentGameData { get; set; }
    }
    public class GameData
    {
        /// <summary>
        /// Separate from PlayerData.score; nothing in these classes copies one into the other.
        /// </summary>
        public long score { get; set; }
        public int currentBlockNum { get; set; } //当前块数字
        public int nextBlockNum { get; set; } //下一个块数字
        /// <summary>
        /// No initializer, so this is null until a list is assigned.
        /// </summary>
        public List<BlockData> blocks { get; set; }
    }
    
    
}
