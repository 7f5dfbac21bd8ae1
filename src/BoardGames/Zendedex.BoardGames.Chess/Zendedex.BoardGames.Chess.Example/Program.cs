using Zendedex.BoardGames.Chess.Model;
using Zendedex.BoardGames.Model;
using System;
using System.Linq;

namespace Zendedex.BoardGames.Chess.Example {
    /// <summary>
    /// Plays the fool's mate on a new ChessBoard, picking each move out of its possible moves.
    /// </summary>
    public static class Program {
        /// <summary>
        /// Plays the four moves, then prints how the game ended.
        /// </summary>
        public static void Main() {
            var board = new ChessBoard();
            int[,] moves = { { 6, 5, 5, 5 }, { 1, 4, 3, 4 }, { 6, 6, 4, 6 }, { 0, 3, 4, 7 } };
            for (int i = 0; i < moves.GetLength(0); i++) {
                var start = new BoardPosition(moves[i, 0], moves[i, 1]);
                var end = new BoardPosition(moves[i, 2], moves[i, 3]);
                ChessMove move = board.GetPossibleMoves().First(m => m.StartPosition == start && m.EndPosition == end);
                board.ApplyMove(move);
                Console.WriteLine(move);
            }
            Console.WriteLine("Checkmate: {0}", board.IsCheckmate);
            Console.WriteLine("Finished: {0}", board.IsFinished);
            Console.WriteLine("Advantage: player {0} by {1}", board.CurrentAdvantage.Player, board.CurrentAdvantage.Advantage);
        }
    }
}
