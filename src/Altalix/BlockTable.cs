using System;

namespace Altalix
{
    /// <summary>
    /// The drop game's grid of block views, addressed [col, row] with row 0 at the bottom; an
    /// empty cell holds null.
    /// </summary>
    public class BlockTable
    {
        private readonly BlockView[,] _cells;

        public BlockTable(int colCount, int rowCount)
        {
            _cells = new BlockView[colCount, rowCount];
        }

        public BlockView this[int col, int row]
        {
            get { return _cells[col, row]; }
            set { _cells[col, row] = value; }
        }

        /// <summary>
        /// Empties the cell and returns what it held, or null.
        /// </summary>
        public BlockView Remove(int col, int row)
        {
            var block = _cells[col, row];
            _cells[col, row] = null;
            return block;
        }

        /// <summary>
        /// Calls action for each block on the table, row by row from the bottom.
        /// </summary>
        public void ForEachBlocks(Action<BlockView> action)
        {
            for (var row = 0; row < _cells.GetLength(1); row++)
            {
                for (var col = 0; col < _cells.GetLength(0); col++)
                {
                    if (_cells[col, row] != null) action(_cells[col, row]);
                }
            }
        }
    }
}
