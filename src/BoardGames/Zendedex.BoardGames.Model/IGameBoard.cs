using System.Collections.Generic;

namespace Zendedex.BoardGames.Model {
    /// <summary>
    /// A game board that can list, apply and remember its moves.
    /// </summary>
    public interface IGameBoard {
        /// <summary>
        /// Returns the moves the current player can make.
        /// </summary>
        IEnumerable<IGameMove> GetPossibleMoves();
        /// <summary>
        /// Applies the given move and passes the turn to the next player.
        /// </summary>
        void ApplyMove(IGameMove m);
        /// <summary>
        /// The moves applied so far, oldest first.
        /// </summary>
        IReadOnlyList<IGameMove> MoveHistory { get; }
    }
}
