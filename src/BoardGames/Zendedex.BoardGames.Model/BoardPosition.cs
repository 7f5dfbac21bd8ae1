using System;
using System.Collections.Generic;

namespace Zendedex.BoardGames.Model {
    /// <summary>
    /// A row and column position on a rectangular game board.
    /// </summary>
    public struct BoardPosition : IEquatable<BoardPosition> {
        /// <summary>
        /// The row of the position, starting at 0.
        /// </summary>
        public int Row { get; }
        /// <summary>
        /// The column of the position, starting at 0.
        /// </summary>
        public int Col { get; }

        /// <summary>
        /// Creates a position at the given row and column.
        /// </summary>
        public BoardPosition(int row, int col) {
            Row = row;
            Col = col;
        }

        /// <summary>
        /// Returns the position one step away in the given direction.
        /// </summary>
        public BoardPosition Translate(BoardDirection direction) {
            return Translate(direction.RowDelta, direction.ColDelta);
        }

        /// <summary>
        /// Returns the position the given number of rows and columns away.
        /// </summary>
        public BoardPosition Translate(int rowDelta, int colDelta) {
            return new BoardPosition(Row + rowDelta, Col + colDelta);
        }

        /// <summary>
        /// Returns every position of a board with the given number of rows and columns.
        /// </summary>
        public static IEnumerable<BoardPosition> GetRectangularPositions(int rows, int cols) {
            for (int row = 0; row < rows; row++) {
                for (int col = 0; col < cols; col++) {
                    yield return new BoardPosition(row, col);
                }
            }
        }

        /// <summary>
        /// Returns true if the other position has the same row and column.
        /// </summary>
        public bool Equals(BoardPosition other) {
            return Row == other.Row && Col == other.Col;
        }

        /// <summary>
        /// Returns true if the other object is a position with the same row and column.
        /// </summary>
        public override bool Equals(object other) {
            return other is BoardPosition position && Equals(position);
        }

        /// <summary>
        /// Returns a hash code that is equal for equal positions.
        /// </summary>
        public override int GetHashCode() {
            return Row * 397 ^ Col;
        }

        /// <summary>
        /// Returns the position as "(row, col)".
        /// </summary>
        public override string ToString() {
            return string.Format("({0}, {1})", Row, Col);
        }

        /// <summary>
        /// Returns true if the two positions have the same row and column.
        /// </summary>
        public static bool operator ==(BoardPosition left, BoardPosition right) {
            return left.Equals(right);
        }

        /// <summary>
        /// Returns true if the two positions differ in row or column.
        /// </summary>
        public static bool operator !=(BoardPosition left, BoardPosition right) {
            return !left.Equals(right);
        }
    }
}
