namespace Zendedex.BoardGames.Model {
    /// <summary>
    /// A step on a game board, as a change in row and a change in column.
    /// </summary>
    public struct BoardDirection {
        /// <summary>
        /// The change in row of one step.
        /// </summary>
        public int RowDelta { get; }
        /// <summary>
        /// The change in column of one step.
        /// </summary>
        public int ColDelta { get; }

        /// <summary>
        /// Creates a direction with the given changes in row and column.
        /// </summary>
        public BoardDirection(int rowDelta, int colDelta) {
            RowDelta = rowDelta;
            ColDelta = colDelta;
        }

        /// <summary>
        /// Returns the opposite direction.
        /// </summary>
        public BoardDirection Reverse() {
            return new BoardDirection(-RowDelta, -ColDelta);
        }
    }
}
