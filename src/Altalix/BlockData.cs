namespace Altalix
{
    /// <summary>
    /// A block's number and cell; saved in GameData.blocks.
    /// </summary>
    public class BlockData
    {
        public int num { get; set; }
        public int col { get; set; }
        public int row { get; set; }
    }
}
