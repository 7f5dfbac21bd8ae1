/*
 * Tests ChessBoard through the calls a game program makes: building boards, listing and applying
 * moves, undoing them, and reading pieces, flags and material advantage. Private helpers build
 * positions and custom boards, find or play a move by its squares, and compare a square's piece or
 * the advantage as one tuple, so a failure shows both values at once. Each test starts from the
 * standard layout or a small custom position, plays moves in turn order, and checks the state.
 * Many tests then undo every move and check that the state is back. White (player 1) starts on
 * rows 6 and 7 and moves toward row 0, while black (player 2) starts on rows 0 and 1.
 */
using Zendedex.BoardGames.Chess.Model;
using Zendedex.BoardGames.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Zendedex.BoardGames.Chess.Test {
    /// <summary>
    /// Tests of ChessBoard through the calls a game program makes, then of the chess rules those calls rest on.
    /// </summary>
    public class ChessBoardTest {
        private static BoardPosition Pos(int row, int col) {
            return new BoardPosition(row, col);
        }

        // A custom board from (row, col, type, player) entries; white is to move.
        private static ChessBoard Board(params (int row, int col, ChessPieceType type, int player)[] pieces) {
            // Each tuple becomes a position and a piece for the ChessBoard constructor, which
            // receives no other argument. The tests therefore rely on that constructor to put
            // white to move.
            return new ChessBoard(pieces.Select(p => Tuple.Create(Pos(p.row, p.col), new ChessPiece(p.type, p.player))));
        }

        // The possible move from one square to another, or null when there is none.
        private static ChessMove Find(ChessBoard board, int fromRow, int fromCol, int toRow, int toCol) {
            // Compares only the start and end squares, so with several promotion choices on one
            // pair of squares this returns whichever is listed first.
            return board.GetPossibleMoves().FirstOrDefault(m => m.StartPosition == Pos(fromRow, fromCol) && m.EndPosition == Pos(toRow, toCol));
        }

        // Applies the possible move from one square to another; fails when there is none.
        private static ChessMove Play(ChessBoard board, int fromRow, int fromCol, int toRow, int toCol) {
            // The assertion makes a test fail at the move that is not offered, rather than later
            // with a null passed to ApplyMove.
            ChessMove move = Find(board, fromRow, fromCol, toRow, toCol);
            Assert.NotNull(move);
            board.ApplyMove(move);
            return move;
        }

        private static void AssertPiece(ChessBoard board, int row, int col, ChessPieceType type, int player) {
            ChessPiece piece = board.GetPieceAtPosition(Pos(row, col));
            Assert.Equal((type, player), (piece.PieceType, piece.Player));
        }

        private static void AssertAdvantage(ChessBoard board, int player, int advantage) {
            Assert.Equal((player, advantage), (board.CurrentAdvantage.Player, board.CurrentAdvantage.Advantage));
        }

        /// <summary>The standard layout, white to move with 20 moves.</summary>
        [Fact]
        public void StandardGameStartsWithWhiteAndTwentyMoves() {
            var board = new ChessBoard();
            Assert.Equal(1, board.CurrentPlayer);
            // Twenty is 16 pawn moves (one or two steps for each of eight pawns) plus two squares
            // for each of the two knights.
            Assert.Equal(20, board.GetPossibleMoves().Count());
            AssertPiece(board, 7, 4, ChessPieceType.King, 1);
            AssertPiece(board, 7, 3, ChessPieceType.Queen, 1);
            AssertPiece(board, 0, 3, ChessPieceType.Queen, 2);
            AssertPiece(board, 1, 0, ChessPieceType.Pawn, 2);
            AssertPiece(board, 4, 4, ChessPieceType.Empty, 0);
            AssertAdvantage(board, 0, 0);
        }

        /// <summary>A custom board holds only its pieces and one king a side.</summary>
        [Fact]
        public void CustomPositionHoldsOnlyItsPieces() {
            // Player 2 has a rook, worth 5, and player 1 has only a king, worth 0, so black is
            // ahead by 5.
            var board = Board((7, 4, ChessPieceType.King, 1), (0, 4, ChessPieceType.King, 2), (3, 3, ChessPieceType.Rook, 2));
            AssertPiece(board, 3, 3, ChessPieceType.Rook, 2);
            Assert.Empty(board.GetPositionsOfPiece(ChessPieceType.Pawn, 1));
            AssertAdvantage(board, 2, 5);
            // Black has no king here, and this board is expected to be rejected with an
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => Board((7, 4, ChessPieceType.King, 1), (0, 4, ChessPieceType.Rook, 2)));
        }

        /// <summary>A piece's moves, and the board's moves only for the player to move.</summary>
        [Fact]
        public void LegalMovesOfPieces() {
            var board = new ChessBoard();
            var pawnMoves = board.GetPossibleMoves(Pos(6, 4), board.GetPieceAtPosition(Pos(6, 4))).Select(m => m.EndPosition);
            // Ordering by row and then reversing lists the one-step square (row 5) before the
            // two-step square (row 4).
            Assert.Equal(new[] { Pos(5, 4), Pos(4, 4) }, pawnMoves.OrderBy(p => p.Row).Reverse());
            var knightMoves = board.GetPossibleMoves().Where(m => m.StartPosition == Pos(7, 6)).Select(m => m.EndPosition);
            Assert.Equal(new[] { Pos(5, 5), Pos(5, 7) }, knightMoves.OrderBy(p => p.Col));
            // At the start only white's moves are offered, so the start square of every move holds
            // a player 1 piece.
            Assert.All(board.GetPossibleMoves(), m => Assert.Equal(1, board.GetPlayerAtPosition(m.StartPosition)));
        }

        /// <summary>A move changes the board, the history, the player and the draw counter.</summary>
        [Fact]
        public void ApplyMoveMovesThePieceAndPassesTheTurn() {
            var board = new ChessBoard();
            ChessMove move = Play(board, 6, 4, 4, 4);
            AssertPiece(board, 4, 4, ChessPieceType.Pawn, 1);
            AssertPiece(board, 6, 4, ChessPieceType.Empty, 0);
            Assert.Equal(new[] { move }, board.MoveHistory);
            Assert.Equal(2, board.CurrentPlayer);
            Assert.Equal(0, board.DrawCounter);
            // The pawn move left the counter at 0; this knight move is neither a pawn move nor a
            // capture, so the counter rises to 1.
            Play(board, 0, 6, 2, 5);
            Assert.Equal(1, board.DrawCounter);
            Assert.Equal(1, board.CurrentPlayer);
        }

        /// <summary>Undo restores the board, player, captured piece, advantage and draw counter.</summary>
        [Fact]
        public void UndoRestoresTheLastState() {
            var board = new ChessBoard();
            Play(board, 6, 4, 4, 4);
            Play(board, 1, 3, 3, 3);
            Play(board, 7, 1, 5, 2);
            Play(board, 0, 6, 2, 5);
            // The sequence is e4, d5, Nc3, Nf6, then the white pawn takes the black pawn on (3,3).
            // The capture gains one pawn point, so white leads by 1.
            Play(board, 4, 4, 3, 3);
            AssertAdvantage(board, 1, 1);
            board.UndoLastMove();
            AssertPiece(board, 4, 4, ChessPieceType.Pawn, 1);
            AssertPiece(board, 3, 3, ChessPieceType.Pawn, 2);
            Assert.Equal(1, board.CurrentPlayer);
            // Before the capture the counter stood at 2, from the two knight moves after the last
            // pawn move, and undo brings that value back.
            Assert.Equal(2, board.DrawCounter);
            AssertAdvantage(board, 0, 0);
            Assert.Equal(4, board.MoveHistory.Count);
            for (int i = 0; i < 4; i++) {
                board.UndoLastMove();
            }
            // One undo has already been done, and these four reach the starting layout; a sixth
            // undo on an empty history throws.
            Assert.Equal(20, board.GetPossibleMoves().Count());
            Assert.Throws<InvalidOperationException>(() => board.UndoLastMove());
        }

        /// <summary>Check, checkmate, stalemate, draw and finished.</summary>
        [Fact]
        public void EndOfGameFlags() {
            // The moves are f3, e5, g4 and Qh4, the shortest checkmate. The game is still open
            // before the queen's move and finished after it.
            var mate = new ChessBoard();
            Play(mate, 6, 5, 5, 5);
            Play(mate, 1, 4, 3, 4);
            Play(mate, 6, 6, 4, 6);
            Assert.False(mate.IsFinished);
            Play(mate, 0, 3, 4, 7);
            Assert.True(mate.IsCheckmate);
            Assert.True(mate.IsFinished);
            Assert.False(mate.IsStalemate);

            // The black rook on column 4 has a clear line to the white king on (7,4). The king can
            // step off that column, so it is check but not mate.
            var check = Board((7, 4, ChessPieceType.King, 1), (0, 4, ChessPieceType.Rook, 2), (0, 0, ChessPieceType.King, 2));
            Assert.True(check.IsCheck);
            Assert.False(check.IsCheckmate);
            Assert.False(check.IsFinished);

            // White's king on (0,7) is not attacked, because the queen on (2,6) is two rows and
            // one column away. Its three neighbours, (0,6), (1,6) and (1,7), are all covered by
            // the queen, so white has no move and the game is drawn.
            var stalemate = Board((0, 7, ChessPieceType.King, 1), (2, 6, ChessPieceType.Queen, 2), (7, 0, ChessPieceType.King, 2));
            Assert.False(stalemate.IsCheck);
            Assert.True(stalemate.IsStalemate);
            Assert.True(stalemate.IsDraw);
            Assert.True(stalemate.IsFinished);
            Assert.False(stalemate.IsCheckmate);
        }

        /// <summary>Captures move the advantage to the player ahead, and back to even.</summary>
        [Fact]
        public void AdvantageFollowsCaptures() {
            var board = new ChessBoard();
            Play(board, 6, 4, 4, 4);
            Play(board, 1, 3, 3, 3);
            Play(board, 4, 4, 3, 3);
            AssertAdvantage(board, 1, 1);
            Play(board, 0, 3, 3, 3);
            AssertAdvantage(board, 0, 0);
        }

        /// <summary>A pawn threatens its forward diagonals, not the squares ahead of it.</summary>
        [Fact]
        public void PawnsThreatenTheirDiagonals() {
            var board = new ChessBoard();
            // Set comparison ignores order and duplicates, which matters because several pieces
            // can cover the same square. The white pawns' diagonals cover all of row 5, and the
            // knights' squares in that row are already among them.
            Assert.Equal(Enumerable.Range(0, 8).Select(c => Pos(5, c)).ToHashSet(), board.GetAttackedPositions(1).ToHashSet());
            // The second argument is the player doing the threatening. White pawns do not threaten
            // (4,4), which lies straight ahead of the e-pawn's double step.
            Assert.False(board.PositionIsThreatened(Pos(4, 4), 1));
            Assert.True(board.PositionIsThreatened(Pos(2, 4), 2));
            var pawn = Board((4, 4, ChessPieceType.Pawn, 2), (7, 4, ChessPieceType.King, 1), (0, 0, ChessPieceType.King, 2));
            // A black pawn moves toward higher rows, so from (4,4) its diagonals are (5,3) and
            // (5,5), while (5,4) straight ahead is not threatened.
            Assert.True(pawn.PositionIsThreatened(Pos(5, 3), 2));
            Assert.True(pawn.PositionIsThreatened(Pos(5, 5), 2));
            Assert.False(pawn.PositionIsThreatened(Pos(5, 4), 2));
        }

        /// <summary>The queries on squares and pieces; an empty square is not an enemy.</summary>
        [Fact]
        public void QueriesOnSquares() {
            var board = new ChessBoard();
            Assert.Equal(2, board.GetPlayerAtPosition(Pos(0, 0)));
            Assert.Equal(0, board.GetPlayerAtPosition(Pos(4, 4)));
            Assert.True(board.PositionIsEmpty(Pos(4, 4)));
            Assert.False(board.PositionIsEmpty(Pos(6, 4)));
            // (8,0) lies off the board, and an off-board square counts as neither empty nor enemy.
            Assert.False(board.PositionIsEmpty(Pos(8, 0)));
            Assert.False(board.PositionIsEnemy(Pos(4, 4), 1));
            Assert.True(board.PositionIsEnemy(Pos(1, 4), 1));
            Assert.False(board.PositionIsEnemy(Pos(6, 4), 1));
            Assert.False(board.PositionIsEnemy(Pos(-1, 4), 1));
            // The expected order puts the rook on column 0 before the one on column 7.
            Assert.Equal(new[] { Pos(7, 0), Pos(7, 7) }, board.GetPositionsOfPiece(ChessPieceType.Rook, 1));
            Assert.True(ChessBoard.PositionInBounds(Pos(7, 7)));
            Assert.False(ChessBoard.PositionInBounds(Pos(0, 8)));
        }

        /// <summary>A game played through IGameBoard.</summary>
        [Fact]
        public void PlaysThroughTheGameBoardInterface() {
            var chess = new ChessBoard();
            IGameBoard board = chess;
            IGameMove move = board.GetPossibleMoves().First();
            board.ApplyMove(move);
            Assert.Equal(new[] { move }, board.MoveHistory);
            Assert.Equal(2, chess.CurrentPlayer);
            // Any legal first move by white leaves all twenty of black's starting moves open.
            Assert.Equal(20, board.GetPossibleMoves().Count());
        }

        /// <summary>Moves are equal by their squares and promotion piece, and read "start to end".</summary>
        [Fact]
        public void MoveValues() {
            Assert.Equal(new ChessMove(Pos(6, 4), Pos(4, 4)), new ChessMove(Pos(6, 4), Pos(4, 4), ChessMoveType.Normal));
            Assert.NotEqual(new ChessMove(Pos(6, 4), Pos(4, 4)), new ChessMove(Pos(6, 4), Pos(5, 4)));
            Assert.NotEqual(new ChessMove(Pos(1, 0), Pos(0, 0), ChessPieceType.Queen), new ChessMove(Pos(1, 0), Pos(0, 0), ChessPieceType.Knight));
            Assert.Equal("(6, 4) to (4, 4)", new ChessMove(Pos(6, 4), Pos(4, 4)).ToString());
            var castles = new HashSet<ChessMove> { new ChessMove(Pos(7, 4), Pos(7, 6), ChessMoveType.CastleKingSide) };
            Assert.True(castles.Contains(new ChessMove(Pos(7, 4), Pos(7, 6))));
        }

        /// <summary>Castling on both sides for both players moves the rook too, and undo puts both back.</summary>
        [Theory]
        [InlineData(1, ChessMoveType.CastleKingSide)]
        [InlineData(1, ChessMoveType.CastleQueenSide)]
        [InlineData(2, ChessMoveType.CastleKingSide)]
        [InlineData(2, ChessMoveType.CastleQueenSide)]
        public void CastlingMovesKingAndRook(int player, ChessMoveType side) {
            // The white pawn on (6,0) gives white a spare move, so the black cases can pass the
            // turn before black castles.
            var board = Board((7, 4, ChessPieceType.King, 1), (7, 0, ChessPieceType.Rook, 1), (7, 7, ChessPieceType.Rook, 1),
                (0, 4, ChessPieceType.King, 2), (0, 0, ChessPieceType.Rook, 2), (0, 7, ChessPieceType.Rook, 2), (6, 0, ChessPieceType.Pawn, 1));
            if (player == 2) {
                Play(board, 6, 0, 5, 0);
            }
            int row = player == 1 ? 7 : 0;
            bool kingSide = side == ChessMoveType.CastleKingSide;
            ChessMove castle = board.GetPossibleMoves().Single(m => m.MoveType == side);
            board.ApplyMove(castle);
            AssertPiece(board, row, kingSide ? 6 : 2, ChessPieceType.King, player);
            AssertPiece(board, row, kingSide ? 5 : 3, ChessPieceType.Rook, player);
            AssertPiece(board, row, kingSide ? 7 : 0, ChessPieceType.Empty, 0);
            // A castled king is offered no second castle, even with a rook beside it again.
            int other = player == 1 ? 0 : 5, step = player == 1 ? 1 : -1;
            Play(board, other, 0, other + step, 0);
            Play(board, row, kingSide ? 5 : 3, row, kingSide ? 2 : 5);
            Play(board, other + step, 0, other + 2 * step, 0);
            Assert.DoesNotContain(board.GetPossibleMoves(), m => m.MoveType != ChessMoveType.Normal);
            // Four undos take back the castle and the three moves after it, and leave the black
            // cases' opening pawn move in place.
            for (int i = 0; i < 4; i++) {
                board.UndoLastMove();
            }
            AssertPiece(board, row, 4, ChessPieceType.King, player);
            AssertPiece(board, row, kingSide ? 7 : 0, ChessPieceType.Rook, player);
            AssertPiece(board, row, kingSide ? 5 : 3, ChessPieceType.Empty, 0);
        }

        /// <summary>No castling out of check, through an attacked square or onto one.</summary>
        [Theory]
        [InlineData(ChessPieceType.Rook, 1, 5, false, true)]
        [InlineData(ChessPieceType.Pawn, 6, 6, false, true)]
        [InlineData(ChessPieceType.Rook, 1, 6, false, true)]
        [InlineData(ChessPieceType.Rook, 1, 4, false, false)]
        [InlineData(ChessPieceType.Rook, 1, 3, true, false)]
        [InlineData(ChessPieceType.Rook, 1, 1, true, true)]
        public void CastlingNeedsSafeSquares(ChessPieceType attacker, int row, int col, bool kingSide, bool queenSide) {
            var board = Board((7, 4, ChessPieceType.King, 1), (7, 0, ChessPieceType.Rook, 1), (7, 7, ChessPieceType.Rook, 1),
                (0, 0, ChessPieceType.King, 2), (row, col, attacker, 2));
            var types = board.GetPossibleMoves().Select(m => m.MoveType).ToList();
            Assert.Equal(kingSide, types.Contains(ChessMoveType.CastleKingSide));
            Assert.Equal(queenSide, types.Contains(ChessMoveType.CastleQueenSide));
        }

        /// <summary>Moving the king or a rook loses castling rights, and undo gives them back.</summary>
        [Theory]
        [InlineData(7, 7, false, true)]
        [InlineData(7, 0, true, false)]
        [InlineData(7, 4, false, false)]
        public void CastlingRightsFollowMovesAndUndo(int row, int col, bool kingSide, bool queenSide) {
            var board = Board((7, 4, ChessPieceType.King, 1), (7, 0, ChessPieceType.Rook, 1), (7, 7, ChessPieceType.Rook, 1),
                (0, 4, ChessPieceType.King, 2));
            // The piece goes up one row and back, so it ends on its own square, yet its castling
            // right is expected to be gone; the black king moves between to pass the turn.
            Play(board, row, col, 6, col);
            Play(board, 0, 4, 1, 4);
            Play(board, 6, col, row, col);
            Play(board, 1, 4, 0, 4);
            var types = board.GetPossibleMoves().Select(m => m.MoveType).ToList();
            Assert.Equal(kingSide, types.Contains(ChessMoveType.CastleKingSide));
            Assert.Equal(queenSide, types.Contains(ChessMoveType.CastleQueenSide));
            for (int i = 0; i < 4; i++) {
                board.UndoLastMove();
            }
            types = board.GetPossibleMoves().Select(m => m.MoveType).ToList();
            Assert.Contains(ChessMoveType.CastleKingSide, types);
            Assert.Contains(ChessMoveType.CastleQueenSide, types);
        }

        /// <summary>En passant right after the enemy's double step removes the passed pawn; undo restores it.</summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void EnPassantRightAfterADoubleStep(int player) {
            // Rows as white sees them; black's are mirrored.
            Func<int, int> r = row => player == 1 ? row : 7 - row;
            int enemy = 3 - player;
            // For white, the white pawn stands on (3,4) and a black pawn on (1,3). For black, the
            // rows mirror to (4,4) and (6,3).
            var board = Board((r(3), 4, ChessPieceType.Pawn, player), (r(1), 3, ChessPieceType.Pawn, enemy),
                (7, 7, ChessPieceType.King, 1), (0, 7, ChessPieceType.King, 2));
            // White must first spend a king move so that black can make the double step.
            if (player == 1) {
                Play(board, 7, 7, 7, 6);
            }
            Play(board, r(1), 3, r(3), 3);
            ChessMove capture = Find(board, r(3), 4, r(2), 3);
            Assert.Equal(ChessMoveType.EnPassant, capture.MoveType);
            board.ApplyMove(capture);
            AssertPiece(board, r(2), 3, ChessPieceType.Pawn, player);
            AssertPiece(board, r(3), 3, ChessPieceType.Empty, 0);
            // The en passant capture takes a pawn worth 1, although the capturing pawn lands on an
            // empty square.
            AssertAdvantage(board, player, 1);
            board.UndoLastMove();
            AssertPiece(board, r(3), 3, ChessPieceType.Pawn, enemy);
            AssertPiece(board, r(2), 3, ChessPieceType.Empty, 0);
            AssertAdvantage(board, 0, 0);
            for (int i = 0; i < 2; i++) {
                // One king move by each side passes the turn, so the double step is no longer the
                // last move and the capture is no longer offered.
                board.ApplyMove(board.GetPossibleMoves().First(m => board.GetPieceAtPosition(m.StartPosition).PieceType == ChessPieceType.King));
            }
            Assert.Null(Find(board, r(3), 4, r(2), 3));
        }

        /// <summary>Promotion offers four pieces; a capturing promotion counts the capture and the new piece.</summary>
        [Fact]
        public void PromotionOffersFourPiecesAndMovesTheAdvantage() {
            var board = Board((1, 0, ChessPieceType.Pawn, 1), (0, 1, ChessPieceType.Rook, 2),
                (7, 7, ChessPieceType.King, 1), (2, 7, ChessPieceType.King, 2));
            // White's pawn is worth 1 and black's rook 5, so black leads by 4.
            AssertAdvantage(board, 2, 4);
            var promotions = board.GetPossibleMoves().Where(m => m.EndPosition == Pos(0, 0)).Select(m => m.PromotionPiece);
            Assert.Equal(new[] { ChessPieceType.Knight, ChessPieceType.Bishop, ChessPieceType.Rook, ChessPieceType.Queen }, promotions.OrderBy(t => t));
            ChessMove capture = board.GetPossibleMoves().Single(m => m.EndPosition == Pos(0, 1) && m.PromotionPiece == ChessPieceType.Queen);
            board.ApplyMove(capture);
            AssertPiece(board, 0, 1, ChessPieceType.Queen, 1);
            AssertPiece(board, 1, 0, ChessPieceType.Empty, 0);
            // Black loses its rook and white turns a 1-point pawn into a 9-point queen. White then
            // has 9 and black 0.
            AssertAdvantage(board, 1, 9);
            board.UndoLastMove();
            AssertPiece(board, 1, 0, ChessPieceType.Pawn, 1);
            AssertPiece(board, 0, 1, ChessPieceType.Rook, 2);
            AssertAdvantage(board, 2, 4);
        }

        /// <summary>A pinned piece stays on the line, and the king does not step onto a threatened square.</summary>
        [Fact]
        public void PinnedPieceAndKingStaySafe() {
            var board = Board((7, 4, ChessPieceType.King, 1), (6, 4, ChessPieceType.Rook, 1),
                (0, 4, ChessPieceType.Rook, 2), (0, 3, ChessPieceType.Rook, 2), (0, 7, ChessPieceType.King, 2));
            var moves = board.GetPossibleMoves().ToList();
            // The white rook is pinned to its king by the black rook on (0,4), so it may only go
            // to (5,4) through (1,4), or take on (0,4): six moves, all on column 4.
            Assert.Equal(6, moves.Count(m => m.StartPosition == Pos(6, 4)));
            Assert.All(moves.Where(m => m.StartPosition == Pos(6, 4)), m => Assert.Equal(4, m.EndPosition.Col));
            var kingMoves = moves.Where(m => m.StartPosition == Pos(7, 4)).Select(m => m.EndPosition);
            // The rook on (0,3) covers (7,3) and (6,3), and (6,4) holds white's own rook, so only
            // (6,5) and (7,5) remain.
            Assert.Equal(new[] { Pos(6, 5), Pos(7, 5) }, kingMoves.OrderBy(p => p.Row));
        }

        /// <summary>The draw counter counts quiet moves, resets on a pawn move or capture, and draws at 100.</summary>
        [Fact]
        public void DrawCounterCountsQuietMoves() {
            var board = Board((7, 0, ChessPieceType.King, 1), (7, 7, ChessPieceType.Rook, 1),
                (0, 0, ChessPieceType.King, 2), (1, 7, ChessPieceType.Pawn, 2));
            Play(board, 7, 0, 7, 1);
            // The black pawn's move sets the counter to 0, as the assertion on the next line
            // checks.
            Play(board, 1, 7, 2, 7);
            Assert.Equal(0, board.DrawCounter);
            for (int i = 0; i < 100; i++) {
                int row = board.CurrentPlayer == 1 ? 7 : 0;
                int from = board.PositionIsEmpty(Pos(row, 0)) ? 1 : 0;
                // Builds the king's move directly instead of finding it, which works because a
                // move built without a type is applied as the plain king step between columns 0
                // and 1.
                board.ApplyMove(new ChessMove(Pos(row, from), Pos(row, 1 - from)));
                // After 100 quiet moves from 0 the counter reaches 100, and the draw is expected
                // only on the last of them (i = 99).
                Assert.Equal(i == 99, board.IsDraw);
            }
            Assert.Equal(100, board.DrawCounter);
            Assert.True(board.IsFinished);
            // The rook runs up column 7 and takes the black pawn on (2,7). This move is still
            // offered after the draw, and the capture resets the counter.
            Play(board, 7, 7, 2, 7);
            Assert.Equal(0, board.DrawCounter);
        }
    }
}
