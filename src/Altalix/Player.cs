/*
 * Holds one player's level, experience, coins, scores, counts for two props, creation and update
 * times that start at construction, and the saved board snapshot in currentGameData.
 */
using System;

namespace Altalix {
    public class Player {
        public int level { get; set; }

        public long exp { get; set; }
        public long maxExp { get; set; }
        public long coin { get; set; }
        public long score { get; set; }
        public long bestScore { get; set; }
        public int prop3Count { get; set; }
        public int prop4Count { get; set; }
        public DateTime createdAt { get; set; } = DateTime.Now;
        public DateTime updatedAt { get; set; } = DateTime.Now;
        public GameData currentGameData { get; set; }
    }
}
