namespace Altalix
{
    /// <summary>
    /// The drop game's formulas from the metadata.
    /// </summary>
    public class FormulaManager
    {
        [Inject]
        public GameDefManager gameDefManager { get; set; }

        /// <summary>
        /// Experience needed to leave the level, from the playerLevels metadata.
        /// </summary>
        public long GetMaxExp(int level)
        {
            return gameDefManager.GetPlayerLevelDef(level).LevelUpExp;
        }
    }
}
