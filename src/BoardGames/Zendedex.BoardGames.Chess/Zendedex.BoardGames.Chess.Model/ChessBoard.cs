using Zendedex.BoardGames.Model;
using Zendedex.BoardGames.Chess.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendedex.BoardGames.Chess.Model {
    /// <summary>
    /// Models a chess game board, hopefully you guys know how a chess board works :)
    /// </summary>
    public class ChessBoard : IGameBoard {
        // Using bitboards as described in this Stack Overflow post:
        // https://stackoverflow.com/a/5101075/972069
        // Or this MSDN magazine article: https://msdn.microsoft.com/en-us/library/dn848353.aspx
        // The key is that we get better space usage and it is quicker to test certain complex
        // board features.
        private ulong Black_Pawn = 0b11111111UL << 48;
        /// <summary>
        /// Bit index = (7 - row) * 8 + (7 - col), so row 0 (black's back rank) is bits 56–63. 1UL
        /// &lt;&lt; 59 is row 0 col 4, and 1UL &lt;&lt; 60 is row 0 col 3.
        /// </summary>
        private ulong Black_Queen = 0b1UL << 60;
        private ulong Black_King = 0b1UL << 59;
        /// <summary>
        /// Bits 56 and 63 are row 0 cols 7 and 0. The corner positions in ApplyMove and
        /// UndoLastMove rely on these.
        /// </summary>
        private ulong Black_Rook = 0b10000001UL << 56;
        private ulong Black_Bishop = 0b100100UL << 56;
        private ulong Black_Knight = 0b1000010UL << 56;
        /// <summary>
        /// Bits 8–15 are row 6, the row from which white pawns may advance two.
        /// </summary>
        private ulong White_Pawn = 0b11111111UL << 8;
        private ulong White_Queen = 0b1UL << 4;
        /// <summary>
        /// Bit 3 is row 7 col 4. PossibleKingMoves only offers castling from col 4 of row 0 or 7.
        /// </summary>
        private ulong White_King = 0b1UL << 3;
        /// <summary>
        /// Bits 0 and 7 are row 7 cols 7 and 0, the king-side and queen-side rook corners.
        /// </summary>
        private ulong White_Rook = 0b10000001UL;
        private ulong White_Bishop = 0b100100UL;
        private ulong White_Knight = 0b1000010UL;
        public const int BoardSize = 8;
        private List<ChessMove> mMoveHistory = new List<ChessMove>();
        /// <summary>
        /// Player ids: 0 is an empty square, 1 is white, 2 is black. AreOppositePlayers depends on
        /// these values summing to 3.
        /// </summary>
        private const int EMPTY_SPACE = 0;
        private const int WHITE_PLAYER = 1;
        private const int BLACK_PLAYER = 2;
        private bool White_QueenSide_Castling = true;
        private bool White_KingSide_Castling = true;
        private bool Black_QueenSide_Castling = true;
        private bool Black_KingSide_Castling = true;
        private List<ChessPiece> White_Captured_Pieces = new List<ChessPiece>();
        private List<ChessPiece> Black_Captured_Pieces = new List<ChessPiece>();
        /// <summary>
        /// Running material total per side. Captures subtract from it and promotions add to it. The
        /// positions constructor replaces it with the summed PointValue of that side's pieces.
        /// </summary>
        private int Blacks_Points = 37;
        Stack<int> Black_Points_History = new Stack<int>();
        private int Whites_Points = 37;
        Stack<int> White_Points_History = new Stack<int>();
        /// <summary>
        /// The top of each stack equals the current flag. Only the moving side's pair is pushed in
        /// ApplyMove, and only that side's pair is popped on undo.
        /// </summary>
        private Stack<bool> WhiteKSCPossible = new Stack<bool>();
        private Stack<bool> WhiteQSCPossible = new Stack<bool>();
        private Stack<bool> BlackKSCPossible = new Stack<bool>();
        private Stack<bool> BlackQSCPossible = new Stack<bool>();

        /// <summary>
        /// Has no base entry. UndoLastMove falls back to 0 once this is empty.
        /// </summary>
        Stack<int> DrawCounterHistory = new Stack<int>();
        // Stacks used to undo moves
        Stack<GameAdvantage> AdvantageHistory = new Stack<GameAdvantage>();
        /// <summary>
        /// One entry per applied move. Item1 is an Empty piece when nothing was captured.
        /// </summary>
        Stack<Tuple<ChessPiece, BoardPosition>> CapturedPieceHistory = new Stack<Tuple<ChessPiece, BoardPosition>>();

        /// <summary>
        /// The player number of the player whose turn it is.
        /// </summary>
        public int CurrentPlayer { get; private set; } = WHITE_PLAYER;
        /// <summary>
        /// Indicates the point advantage that is currently held, and by whom.
        /// </summary>
        public GameAdvantage CurrentAdvantage { get; private set; } = new GameAdvantage(0, 0);
        /// <summary>
        /// A counter that increments for each turn where no pawns are moved and no pieces are captured.
        /// Should be reset whenever a pawn is moved or a pieces is captured.
        /// </summary>
        public int DrawCounter { get; private set; } = 0;
        /// <summary>
        /// Base entries let UndoLastMove Pop and then Peek the previous state even when undoing the
        /// very first move.
        /// </summary>
        public ChessBoard() {
            WhiteKSCPossible.Push(true);
            WhiteQSCPossible.Push(true);
            BlackKSCPossible.Push(true);
            BlackQSCPossible.Push(true);
            GameAdvantage original = new GameAdvantage(0, 0);
            CurrentAdvantage = original;
            AdvantageHistory.Push(original);
            White_Points_History.Push(Whites_Points);
            Black_Points_History.Push(Blacks_Points);
        }

        /// <summary>
        /// Removes every piece from the board.
        /// </summary>
        public void ClearBoard() {
            // Zeroes all twelve bitboards only. The turn, flags, points and histories are left as
            // they are.
            Black_Pawn = 0b00000000UL;
            Black_Queen = 0b0UL;
            Black_King = 0b0UL;
            Black_Rook = 0b00000000UL;
            Black_Bishop = 0b000000UL;
            Black_Knight = 0b0000000UL;
            White_Pawn = 0b00000000UL;
            White_Queen = 0b0UL;
            White_King = 0b0UL;
            White_Rook = 0b00000000UL;
            White_Bishop = 0b000000UL;
            White_Knight = 0b0000000UL;
        }
        /// <summary>
        /// Directly initializes a ChessBoard with the given list of chess pieces.
        /// All other positions will be initialized to empty.
        /// Useful for testing certain game conditions.
        /// </summary>
        public ChessBoard(IEnumerable<Tuple<BoardPosition, ChessPiece>> startingPositions) : this() {
            // The field initializers have already placed the standard layout, which has to be
            // wiped first.
            ClearBoard();
            var whiteKings = startingPositions.Where(t => t.Item2.Player == WHITE_PLAYER && t.Item2.PieceType == ChessPieceType.King);
            var blackKings = startingPositions.Where(t => t.Item2.Player == BLACK_PLAYER && t.Item2.PieceType == ChessPieceType.King);
            // FindKing calls First() on the king list, so every check and move query needs exactly
            // one king per side.
            if (whiteKings.Count() != 1 || blackKings.Count() != 1) {
                throw new ArgumentException("A chess board must have a single king for each player");
            }
            // new clear board because we need the "GetPosition" function for it to run can't use on empty board
            foreach (var pos in BoardPosition.GetRectangularPositions(BoardSize, BoardSize)) {
                SetPieceAtPosition(pos, ChessPiece.Empty);
            }

            // Index 0 holds white's total and index 1 black's.
            int[] Point_Values = new int[2];

            foreach (var tuple in startingPositions) {
                SetPieceAtPosition(tuple.Item1, tuple.Item2);

                // Empty entries add nothing. Any non-white piece is counted for black.
                if (tuple.Item2.PieceType != ChessPieceType.Empty) {
                    if (tuple.Item2.Player == WHITE_PLAYER) {
                        Point_Values[0] += tuple.Item2.PointValue;
                    } else {
                        Point_Values[1] += tuple.Item2.PointValue;
                    }
                }
            }
            // For example, white 10 and black 7 give (WHITE_PLAYER, 3); equal totals give player
            // 0.
            if (Point_Values[0] > Point_Values[1]) {
                CurrentAdvantage = new GameAdvantage(WHITE_PLAYER, Point_Values[0] - Point_Values[1]);
            } else if (Point_Values[0] < Point_Values[1]) {
                CurrentAdvantage = new GameAdvantage(BLACK_PLAYER, Point_Values[1] - Point_Values[0]);
            } else {
                CurrentAdvantage = new GameAdvantage(0, 0);
            }

            // Pushed on top of the base entries from this(). The flags stay true whatever the
            // layout, but castling is still only offered with a king on col 4 of row 0 or 7 and a
            // rook in the corner.
            WhiteKSCPossible.Push(true);
            WhiteQSCPossible.Push(true);
            BlackKSCPossible.Push(true);
            BlackQSCPossible.Push(true);
            Whites_Points = Point_Values[0];
            Blacks_Points = Point_Values[1];
            // Undoing the first move Pops and then Peeks these entries, restoring this starting
            // advantage rather than (0, 0).
            AdvantageHistory.Push(CurrentAdvantage);
            Black_Points_History.Push(Blacks_Points);
            White_Points_History.Push(Whites_Points);
        }
        // not run unless kings are present
        public bool IsFinished
        {
            // IsCheckmate and IsDraw each build the full legal-move list again.
            get
            {
                if (IsCheckmate || IsDraw)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// This is the internal list itself, not a copy. It changes with every ApplyMove and
        /// UndoLastMove, including the temporary ones made while moves are validated.
        /// </summary>
        public IReadOnlyList<ChessMove> MoveHistory => mMoveHistory;

        /// <summary>
        /// Returns true if the current player's king is threatened with capture in the current
        /// game state.
        /// </summary>
        public bool IsCheck
        {
            get
            {
                // Count() below enumerates this, applying and undoing every candidate move.
                var possibleMoves = GetPossibleMoves();
                var kingPos = FindKing();
                bool isThreatened = PositionIsThreatened(kingPos, GetOppositePlayer(CurrentPlayer));
                // Being threatened with no legal moves is checkmate, which IsCheckmate reports
                // instead, so check excludes it.
                if (isThreatened && possibleMoves.Count() == 0)
                {
                    return false;
                }
                else if (isThreatened)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Returns true if the current player's king has no available moves to escape capture
        /// in the current game state.
        /// </summary>
        public bool IsCheckmate
        {
            get
            {
                var possibleMoves = GetPossibleMoves();
                var kingPos = FindKing();
                if (PositionIsThreatened(kingPos, GetOppositePlayer(CurrentPlayer))&& possibleMoves.Count() == 0) {
                    return true;
                }
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Returns true if the current player's king is not threatened, but there are no moves
        /// that player can make that don't threaten the king.
        /// </summary>
        public bool IsStalemate
        {
            get
            {
                var possibleMoves = GetPossibleMoves();
                var kingPos = FindKing();
                if (!PositionIsThreatened(kingPos, GetOppositePlayer(CurrentPlayer)) && possibleMoves.Count() == 0) {
                    return true;
                }
                {
                    return false;
                }
            }
        }
        // checks to see if the game is a draw
        public bool IsDraw
        {
            get
            {
                // DrawCounter counts single moves by either side, so 100 means 50 by each. The
                // test is true only while it equals exactly 100.
                if(IsStalemate || DrawCounter == 100) {
                    return true;
                }
                {
                    return false;
                }

            }
        }

        BoardPosition FindKing() {
            var kings = GetPositionsOfPiece(ChessPieceType.King, CurrentPlayer);
            // GetPositionsOfPiece scans row by row from row 0. First() throws
            // InvalidOperationException when the current player has no king.
            return kings.First();
        }
        /// <summary>
        /// Returns true if the players provided are on opposite sides.
        /// </summary>
        private bool AreOppositePlayers(int player_one, int player_two) {
            // Only 1 + 2 gives 3. Same players give 2 or 4, and an empty square (0) with either
            // player gives 1 or 2, so empty squares never count as opposite.
            return Math.Abs(player_one + player_two) == 3;
        }
        /// <summary>
        /// Returns the opposite player as the one provided.
        /// </summary>
        private int GetOppositePlayer(int player) {
            return player == WHITE_PLAYER ? BLACK_PLAYER : WHITE_PLAYER;
        }
        /// <summary>
        /// Returns a the list of moves that can be made.
        /// </summary>
        public IEnumerable<ChessMove> GetPossibleMoves() {
            // returns true if move does not leave king in danger
            var possible_moves = new List<ChessMove>();
            Array piecetypevalues = Enum.GetValues(typeof(ChessPieceType));
            // The Empty value is skipped; the other types are visited in enum declaration order.
            foreach (ChessPieceType ptype in piecetypevalues) {
                if (ptype == ChessPieceType.Empty) {
                    continue;
                } else {
                    IEnumerable<BoardPosition> PiecePosition = GetPositionsOfPiece(ptype, CurrentPlayer);
                    foreach (BoardPosition b_pos in PiecePosition) {
                        ChessPiece piece = GetPieceAtPosition(b_pos);
                        IEnumerable<ChessMove> moves = GetPossibleMoves(b_pos, piece);
                        possible_moves.AddRange(moves);
                    }
                }
            }
            // Where is deferred. Every enumeration applies and undoes each candidate move on this
            // board again, so the board must not be changed while the result is being enumerated.
            return possible_moves.Where(m => HypotheticalApplyMove(m));
        }
        /// <summary>
        /// Returns a the list of moves that can be made given a specific piece.
        /// </summary>
        public IEnumerable<ChessMove> GetPossibleMoves(BoardPosition piecePos, ChessPiece piece) {
            var possibleMoves = new List<ChessMove>();
            // Any other type, such as Empty, yields no moves.
            switch (piece.PieceType) {
                case ChessPieceType.Pawn:
                    possibleMoves.AddRange(PossiblePawnMoves(piecePos, piece));
                    break;
                case ChessPieceType.Knight:
                    possibleMoves.AddRange(PossibleKnightMoves(piecePos, piece));
                    break;
                case ChessPieceType.Bishop:
                    possibleMoves.AddRange(PossibleDiagonalMoves(piecePos, piece));
                    break;
                case ChessPieceType.Rook:
                    possibleMoves.AddRange(PossibleHorizontalMoves(piecePos, piece));
                    possibleMoves.AddRange(PossibleVerticalMoves(piecePos, piece));
                    break;
                case ChessPieceType.Queen:
                    possibleMoves.AddRange(PossibleDiagonalMoves(piecePos, piece));
                    possibleMoves.AddRange(PossibleHorizontalMoves(piecePos, piece));
                    possibleMoves.AddRange(PossibleVerticalMoves(piecePos, piece));
                    break;
                case ChessPieceType.King:
                    possibleMoves.AddRange(PossibleKingMoves(piecePos, piece));
                    break;
            }
            return possibleMoves;
        }
        /// <summary>
        /// Returns the list of possible moves a pawn can make from a given position
        /// </summary>
        public IEnumerable<ChessMove> PossiblePawnMoves(BoardPosition PawnInQ, ChessPiece piece) {
            var possible_Pawn_moves = new List<ChessMove>();
            // Creates Bordirections needed to look at the spots where the pawn can move in a single turn for each player
            BoardDirection pawn_dir = new BoardDirection(-1, 0);
            BoardDirection start_pawn = new BoardDirection(-2, 0);
            BoardDirection take_left = new BoardDirection(-1, -1);
            BoardDirection take_right = new BoardDirection(-1, 1);
            if (piece.Player == BLACK_PLAYER) {
                pawn_dir = pawn_dir.Reverse();
                start_pawn = start_pawn.Reverse();
                take_left = take_left.Reverse();
                take_right = take_right.Reverse();
            }
            // Moving Pawn forward by one space assuming the space is empty AND the pawn is not at the end of a line.
            if (GetPieceAtPosition(PawnInQ.Translate(pawn_dir)).Player == EMPTY_SPACE && PositionInBounds(PawnInQ.Translate(pawn_dir))) {
                BoardPosition end_pos = PawnInQ.Translate(pawn_dir);
                // Verifying pawn's position and updating its type accordingly.
                if (IsAtEndOfRow(piece.Player, end_pos) == true) {
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Queen));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Rook));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Bishop));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Knight));
                } else {
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos));
                }
            }
            // Moving Pawn forward by two spaces. Condition that must be met first is that Pawn is in the right position and the spot it wants to move is empty as well.
            if ((piece.Player == WHITE_PLAYER && PawnInQ.Row == 6) || (piece.Player == BLACK_PLAYER && PawnInQ.Row == 1)) {
                if (GetPieceAtPosition(PawnInQ.Translate(start_pawn)).Player == EMPTY_SPACE && GetPieceAtPosition(PawnInQ.Translate(pawn_dir)).Player == EMPTY_SPACE) {
                    BoardPosition end_pos = PawnInQ.Translate(start_pawn);
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos));
                }
            }
            // checks if a black pawn is in the correct position and player is on the other side
            if (PositionInBounds(PawnInQ.Translate(take_left)) && AreOppositePlayers(GetPieceAtPosition(PawnInQ.Translate(take_left)).Player, piece.Player)) {   //checks if opposite color, if not then its invalid
                BoardPosition end_pos = PawnInQ.Translate(take_left);
                if (IsAtEndOfRow(piece.Player, end_pos) == true) {
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Queen));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Rook));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Bishop));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Knight));
                } else {
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos));
                }
            }
            // Listed separately because the en passant target square is empty and the normal
            // capture test above rejects it.
            if (CanEnPassant(PawnInQ, take_left)) {
                BoardPosition end_pos = PawnInQ.Translate(take_left);
                possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessMoveType.EnPassant));
            }
            // checks if a white pawn is in the correct position and player is on the other side
            if (PositionInBounds(PawnInQ.Translate(take_right)) && AreOppositePlayers(GetPieceAtPosition(PawnInQ.Translate(take_right)).Player, piece.Player)) {   //checks if opposite color, if not then its invalid
                BoardPosition end_pos = PawnInQ.Translate(take_right);
                if (IsAtEndOfRow(piece.Player, end_pos) == true) {
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Queen));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Rook));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Bishop));
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessPieceType.Knight));
                } else {
                    possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos));
                }
            }
            if (CanEnPassant(PawnInQ, take_right)) {
                BoardPosition end_pos = PawnInQ.Translate(take_right);
                possible_Pawn_moves.Add(new ChessMove(PawnInQ, end_pos, ChessMoveType.EnPassant));
            }
            return possible_Pawn_moves;
        }

        /// <summary>
        /// Uses the most recently pushed move in mMoveHistory. With no moves yet there is nothing
        /// to capture en passant.
        /// </summary>
        bool CanEnPassant(BoardPosition pawn_pos, BoardDirection attack_dir) {
            if (mMoveHistory.Count == 0) {
                return false;
            }
            ChessMove prev_move = mMoveHistory.Peek();
            // check if previous move was pawn moving two spots
            if (GetPieceAtPosition(prev_move.EndPosition).PieceType == ChessPieceType.Pawn) {
                // The last move must have been a two-row pawn advance. For example, black moves
                // row 1→3 at col 4 and a white pawn sits on row 3 col 3. take_right (-1, 1) lands
                // on row 2 col 4, whose column matches, so this returns true.
                if (Math.Abs(prev_move.StartPosition.Row - prev_move.EndPosition.Row) == 2) {
                    // check if our pawn is in capture threat of previous move
                    if (pawn_pos.Row == prev_move.EndPosition.Row && PositionInBounds(pawn_pos.Translate(attack_dir))) {
                        // is our pawn adjacent to their pawn
                        if (pawn_pos.Translate(attack_dir).Col - prev_move.EndPosition.Col == 0) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the list of possible moves a king can make from a given position
        /// </summary>
        public IEnumerable<ChessMove> PossibleKingMoves(BoardPosition KingInQ, ChessPiece piece) {
            var possible_King_moves = new List<ChessMove>();

            // list of king move positions
            var check_list = new List<BoardPosition>();

            BoardPosition north_west = KingInQ.Translate(-1, -1);
            BoardPosition north = KingInQ.Translate(-1, 0);
            BoardPosition north_east = KingInQ.Translate(-1, 1);
            BoardPosition east = KingInQ.Translate(0, 1);
            BoardPosition west = KingInQ.Translate(0, -1);
            BoardPosition south = KingInQ.Translate(1, 0);
            BoardPosition south_west = KingInQ.Translate(1, -1);
            BoardPosition south_east = KingInQ.Translate(1, 1);

            // tends to have edge cases deal with in this first if statement
            if ((KingInQ.Row == 0 && KingInQ.Col == 4) || (KingInQ.Row == 7 && KingInQ.Col == 4)) {
                IEnumerable<ChessMove> possibleMoves = PossibleHorizontalMoves(KingInQ, piece);

                // king side castling
                if (piece.Player == WHITE_PLAYER) {
                    if (White_KingSide_Castling) {
                        // Sliding right only lists empty squares up to the first piece. Reaching
                        // col 6 therefore means cols 5 and 6 are both empty.
                        if (possibleMoves.Select(h => h.EndPosition)
                            .Where(h => GetPieceAtPosition(h).PieceType == ChessPieceType.Empty)
                            .Contains(KingInQ.Translate(0, 2))) {
                            // The rook must be on col 7.
                            if (GetPieceAtPosition(KingInQ.Translate(0, 3)).PieceType == ChessPieceType.Rook) {

                                possible_King_moves.Add(new ChessMove(KingInQ, KingInQ.Translate(0, 2), ChessMoveType.CastleKingSide));
                            }
                        }
                    }
                    // Queenside castling
                    if (White_QueenSide_Castling) {
                        // Reaching col 1 means cols 3, 2 and 1 are empty. The rook must stand on
                        // col 0 and the king lands on col 2.
                        if (possibleMoves.Select(h => h.EndPosition)
                            .Where(h => GetPieceAtPosition(h).PieceType == ChessPieceType.Empty)
                            .Contains(KingInQ.Translate(0, -3))) {
                            if (GetPieceAtPosition(KingInQ.Translate(0, -4)).PieceType == ChessPieceType.Rook) {
                                possible_King_moves.Add(new ChessMove(KingInQ, KingInQ.Translate(0, -2), ChessMoveType.CastleQueenSide));
                            }
                        }
                    }

                } else { // same as above case only for black king
                    if (Black_KingSide_Castling) {
                        if (possibleMoves.Select(h => h.EndPosition)
                            .Where(h => GetPieceAtPosition(h).PieceType == ChessPieceType.Empty)
                            .Contains(KingInQ.Translate(0, 2))) {
                            if (GetPieceAtPosition(KingInQ.Translate(0, 3)).PieceType == ChessPieceType.Rook) {

                                possible_King_moves.Add(new ChessMove(KingInQ, KingInQ.Translate(0, 2), ChessMoveType.CastleKingSide));
                            }
                        }
                    }
                    if (Black_QueenSide_Castling) {
                        if (possibleMoves.Select(h => h.EndPosition)
                            .Where(h => GetPieceAtPosition(h).PieceType == ChessPieceType.Empty)
                            .Contains(KingInQ.Translate(0, -3))) {
                            if (GetPieceAtPosition(KingInQ.Translate(0, -4)).PieceType == ChessPieceType.Rook) {
                                possible_King_moves.Add(new ChessMove(KingInQ, KingInQ.Translate(0, -2), ChessMoveType.CastleQueenSide));
                            }
                        }
                    }
                }

            }
            // adds the rest of the king moves and fill out the list as if they are a diagonal/vertical/horizontal move for the king
            check_list.Add(north_west);
            check_list.Add(north);
            check_list.Add(north_east);
            check_list.Add(east);
            check_list.Add(west);
            check_list.Add(south);
            check_list.Add(south_west);
            check_list.Add(south_east);

            // check to make sure the king moves in these spots are valid
            foreach (BoardPosition pos in check_list) {
                // make sure the position is in bounds and also the player on the other side is not the same as the original player
                if (PositionInBounds(pos) && (GetPieceAtPosition(pos).Player != piece.Player)) {
                    possible_King_moves.Add(new ChessMove(KingInQ, pos));
                }
            }
            return possible_King_moves;
        }
        /// <summary>
        /// Returns the list of possible moves a knight can make from a given position
        /// </summary>
        public IEnumerable<ChessMove> PossibleKnightMoves(BoardPosition KnightInQ, ChessPiece piece) {
            var possible_Knight_moves = new List<ChessMove>();
            var check_list = new List<BoardPosition>();
            // Creates a 2d list of all 8 squares a knight can possibly move to when its in a certain position
            BoardPosition top_left = KnightInQ.Translate(-1, -2);
            BoardPosition top_right= KnightInQ.Translate(-1, 2);
            BoardPosition left_top = KnightInQ.Translate(-2, -1);
            BoardPosition left_bottom = KnightInQ.Translate(-2, 1);
            BoardPosition right_top = KnightInQ.Translate(1, -2);
            BoardPosition right_bottom = KnightInQ.Translate(1, 2);
            BoardPosition bottom_left = KnightInQ.Translate(2, -1);
            BoardPosition bottom_right =KnightInQ.Translate(2, 1);

            // adds the 8 knight move spaces and puts them in a list.
            check_list.Add(top_left);
            check_list.Add(top_right);
            check_list.Add(left_bottom);
            check_list.Add(left_top);
            check_list.Add(right_top);
            check_list.Add(right_bottom);
            check_list.Add(bottom_left);
            check_list.Add(bottom_right);

            // check to make sure the knight moves in these spots are valid
            foreach (BoardPosition pos in check_list) {
                // make sure the position is in bounds and also the player on the other side is not the same as the original player
                if (PositionInBounds(pos) && (GetPieceAtPosition(pos).Player != piece.Player)) {
                    possible_Knight_moves.Add(new ChessMove(KnightInQ, pos));
                }
            }
            return possible_Knight_moves;
        }


        /// <summary>
        /// Returns the list of possible horizontal moves a piece can make, starting from a given position.
        /// (Queen or Rook)
        /// </summary>
        public IEnumerable<ChessMove> PossibleHorizontalMoves(BoardPosition piecePos, ChessPiece piece) {
            var possibleMoves = new List<ChessMove>();
            BoardDirection left = new BoardDirection(0, -1);
            BoardDirection right = new BoardDirection(0, 1);
            possibleMoves.AddRange(PossibleDirectionalMoves(piecePos, left, piece));
            possibleMoves.AddRange(PossibleDirectionalMoves(piecePos, right, piece));
            return possibleMoves;
        }
        /// <summary>
        /// Returns the list of possible vertical moves a piece can make, starting from a given position.
        /// (Queen or Rook)
        /// </summary>
        public IEnumerable<ChessMove> PossibleVerticalMoves(BoardPosition piecePos, ChessPiece piece) {
            var possibleMoves = new List<ChessMove>();
            BoardDirection up = new BoardDirection(-1, 0);
            BoardDirection down = new BoardDirection(1, 0);
            possibleMoves.AddRange(PossibleDirectionalMoves(piecePos, up, piece));
            possibleMoves.AddRange(PossibleDirectionalMoves(piecePos, down, piece));
            return possibleMoves;
        }
        /// <summary>
        /// Returns the list of possible diagonal moves a piece can make, starting from a given position.
        /// (Queen or Bishop)
        /// </summary>
        public IEnumerable<ChessMove> PossibleDiagonalMoves(BoardPosition piecePos, ChessPiece piece) {
            var possibleMoves = new List<ChessMove>();
            BoardDirection up_left = new BoardDirection(-1, -1);
            BoardDirection up_right = new BoardDirection(-1, 1);
            BoardDirection down_left = new BoardDirection(1, -1);
            BoardDirection down_right = new BoardDirection(1, 1);
            possibleMoves.AddRange(PossibleDirectionalMoves(piecePos, up_left, piece));
            possibleMoves.AddRange(PossibleDirectionalMoves(piecePos, up_right, piece));
            possibleMoves.AddRange(PossibleDirectionalMoves(piecePos, down_left, piece));
            possibleMoves.AddRange(PossibleDirectionalMoves(piecePos, down_right, piece));
            return possibleMoves;
        }
        /// <summary>
        /// Returns the list of possible moves a piece can make, starting from a given position and 
        /// moving in the given direction.
        /// </summary>
        public IEnumerable<ChessMove> PossibleDirectionalMoves(BoardPosition piecePos, 
            BoardDirection pieceDir, ChessPiece piece) {
            var possibleMoves = new List<ChessMove>();
            BoardPosition loop_pos = piecePos.Translate(pieceDir);
            // Collects every empty square until the edge or the first occupied square.
            while (PositionInBounds(loop_pos) && GetPieceAtPosition(loop_pos).PieceType == ChessPieceType.Empty) { // while not going past the invisible boundary and the next space is empty
                possibleMoves.Add(new ChessMove(piecePos, loop_pos));
                loop_pos = loop_pos.Translate(pieceDir);
            }
            // The stopping square is added only when it holds an enemy piece.
            if (PositionInBounds(loop_pos) && (GetPieceAtPosition(loop_pos).Player != piece.Player)) {
                if (GetPieceAtPosition(loop_pos).PieceType != ChessPieceType.Empty) { // if we reach a position that holds opponent piece we can capture it
                    possibleMoves.Add(new ChessMove(piecePos, loop_pos));
                }
            }
            return possibleMoves;
        }
        /// <summary>
        /// Returns a bool if a move does not leave you in check
        /// </summary>
        public bool HypotheticalApplyMove(ChessMove m) {
            // The king is located before ApplyMove. Afterwards CurrentPlayer has switched and
            // FindKing would return the other side's king.
            var cKing = FindKing();
            ChessPiece cChess = GetPieceAtPosition(m.StartPosition);
            if (cChess.Player != CurrentPlayer) {
                return false;
            }
            // For a king move the square to test afterwards is the king's target, not where it
            // stands now.
            if (cChess.PieceType == ChessPieceType.King) {
                BoardPosition oldKing = cKing;
                cKing = m.EndPosition;
                var check = PossibleHorizontalMoves(cKing, cChess);
                if (m.MoveType == ChessMoveType.CastleKingSide) {
                    // The king's target is col 6 and the king still stands on col 4. Sliding left
                    // from col 6 reaches col 5 and stops at the king, so the filter keeps only col
                    // 5, the square passed through. Col 6 itself is checked after ApplyMove
                    // through cKing.
                    var kingCheck = check.Select(h => h.EndPosition).Where(p => p.Col < 6 && p.Col > 4);
                    if (PositionIsThreatened(oldKing, GetOppositePlayer(CurrentPlayer))) {
                        return false;
                    }
                    foreach (BoardPosition p in kingCheck) {
                        if (PositionIsThreatened(p, GetOppositePlayer(CurrentPlayer))) {
                            return false;
                        }
                    }
                    // checks if queen side castling is threatened
                } else if (m.MoveType == ChessMoveType.CastleQueenSide) {
                    // The king's target is col 2. Sliding from col 2 reaches col 3 (it stops at
                    // the king on col 4) and col 1, and the filter keeps col 3, the square passed
                    // through. Col 2 is checked after ApplyMove.
                    var queenCheck = check.Select(h => h.EndPosition).Where(p => p.Col > 1 && p.Col < 4);
                    if (PositionIsThreatened(oldKing, GetOppositePlayer(CurrentPlayer))) {
                        return false;
                    }
                    foreach (BoardPosition p in queenCheck) {
                        if (PositionIsThreatened(p, GetOppositePlayer(CurrentPlayer))) {
                            return false;
                        }
                    }
                }
            }
            ApplyMove(m);
            // ApplyMove has already switched players, so when CurrentPlayer is now WHITE_PLAYER it
            // was black that moved. This tests the mover's king (cKing) against the side now to
            // play.
            if (CurrentPlayer == WHITE_PLAYER) {
                if (PositionIsThreatened(cKing, WHITE_PLAYER)) {
                    UndoLastMove();
                    return false;
                }
            } else if (CurrentPlayer == BLACK_PLAYER) {
                if (PositionIsThreatened(cKing, BLACK_PLAYER)) {
                    UndoLastMove();
                    return false;
                }
            }
            // Every path that applies the move also undoes it, so the board, histories and turn
            // are left exactly as they were.
            UndoLastMove();
            return true;
        }
        /// <summary>
        /// Applies a given move, assumed to be a valid game move. Performs captures as needed, 
        /// and updates whose move it is next.
        /// </summary>
        public void ApplyMove(ChessMove m) {
            // Move piece from start position to end position
            ChessPiece onStart = GetPieceAtPosition(m.StartPosition);
            ChessPiece onEnd = GetPieceAtPosition(m.EndPosition);
            // The captured pawn sits one row behind the end square: row + 1 when white captures,
            // row - 1 when black does. The tuple records that square, so undo restores the pawn
            // there.
            if (m.MoveType == ChessMoveType.EnPassant) {
                BoardPosition enemy_position;
                if (CurrentPlayer == WHITE_PLAYER ) {
                    enemy_position = m.EndPosition.Translate(1, 0);
                    Black_Captured_Pieces.Add(GetPieceAtPosition(enemy_position));
                    ChessPieceType captured_type = GetPieceAtPosition(enemy_position).PieceType;
                    ChessPiece captured = new ChessPiece(captured_type, BLACK_PLAYER);
                    UpdateAdvantage(captured);
                    var captured_piece = new Tuple<ChessPiece, BoardPosition>(captured, enemy_position);
                    CapturedPieceHistory.Push(captured_piece);
                    RemovePieceAtPosition(enemy_position, captured);
                } else if (CurrentPlayer == BLACK_PLAYER) {
                    enemy_position = m.EndPosition.Translate(-1, 0);
                    White_Captured_Pieces.Add(GetPieceAtPosition(enemy_position));
                    ChessPieceType captured_type = GetPieceAtPosition(enemy_position).PieceType;
                    ChessPiece captured = new ChessPiece(captured_type, WHITE_PLAYER);
                    UpdateAdvantage(captured);
                    var captured_piece = new Tuple<ChessPiece, BoardPosition>(captured, enemy_position);
                    CapturedPieceHistory.Push(captured_piece);
                    RemovePieceAtPosition(enemy_position, captured);
                }
            } else {
                // An entry is pushed even when the end square is empty. UndoLastMove pops exactly
                // one entry per move.
                var captured_piece = new Tuple<ChessPiece, BoardPosition>(GetPieceAtPosition(m.EndPosition), m.EndPosition);
                CapturedPieceHistory.Push(captured_piece);
                if (onEnd.PieceType != ChessPieceType.Empty) {
                    UpdateAdvantage(onEnd);
                }
            }
            // draw counter checks to see if we have made a move thats not a capture and not a pawn move
            if (onStart.PieceType != ChessPieceType.Pawn && onEnd.PieceType == ChessPieceType.Empty) {
                DrawCounter++;
                DrawCounterHistory.Push(DrawCounter);
            } else { // reset the counter
                DrawCounter = 0;
                DrawCounterHistory.Push(DrawCounter);
            }

            if (CurrentPlayer == WHITE_PLAYER) {
                // if the original position in the move is a rook or a king moving we should possibly change the possiblity of castling
                if (onStart.PieceType == ChessPieceType.King || onStart.PieceType == ChessPieceType.Rook) {
                    if (onStart.PieceType == ChessPieceType.King) {
                        // Castling moves leave both flags set here. The rook-relocation branch
                        // further down tests these same flags, so clearing them for a castle would
                        // skip moving the rook.
                        if (m.MoveType != ChessMoveType.CastleKingSide && m.MoveType != ChessMoveType.CastleQueenSide) {
                            White_KingSide_Castling = false;
                            White_QueenSide_Castling = false;
                        }
                    }
                    if (onStart.PieceType == ChessPieceType.Rook) {
                        // rooks that are not the original position will never be able to caslte again
                        BoardPosition right_rook_pos = new BoardPosition(7, 7);
                        BoardPosition left_rook_pos = new BoardPosition(7, 0);
                        if (White_KingSide_Castling) {
                            if (m.StartPosition == right_rook_pos && m.EndPosition != right_rook_pos) {
                                White_KingSide_Castling = false;
                            }
                        }
                        if (White_QueenSide_Castling) {
                            if (m.StartPosition == left_rook_pos && m.EndPosition != left_rook_pos) {
                                White_QueenSide_Castling = false;
                            }
                        }
                    }
                }
                // adds the to the captured pieces list if it is not null
                if (onEnd.Player == BLACK_PLAYER) {
                    Black_Captured_Pieces.Add(onEnd);
                }
                // pushes onto stack each current value
                WhiteQSCPossible.Push(White_QueenSide_Castling);
                WhiteKSCPossible.Push(White_KingSide_Castling);
            }
            if (CurrentPlayer == BLACK_PLAYER) {
                // same as the white player
                if (onStart.PieceType == ChessPieceType.King || onStart.PieceType == ChessPieceType.Rook) {
                    if (onStart.PieceType == ChessPieceType.King) {
                        if (m.MoveType != ChessMoveType.CastleKingSide && m.MoveType != ChessMoveType.CastleQueenSide) {
                            Black_KingSide_Castling = false;
                            Black_QueenSide_Castling = false;
                        }
                    }
                    if (onStart.PieceType == ChessPieceType.Rook) {
                        BoardPosition right_rook_pos = new BoardPosition(0, 7);
                        BoardPosition left_rook_pos = new BoardPosition(0, 0);
                        if (Black_KingSide_Castling) {
                            if (m.StartPosition == right_rook_pos && m.EndPosition != right_rook_pos) {
                                Black_KingSide_Castling = false;
                            }
                        }
                        if (Black_QueenSide_Castling) {
                            if (m.StartPosition == left_rook_pos && m.EndPosition != left_rook_pos) {
                                Black_QueenSide_Castling = false;
                            }
                        }
                    }
                }
                   if (onEnd.Player == WHITE_PLAYER) {
                    White_Captured_Pieces.Add(onEnd);
                }
                // pushes onto stack each current value
                BlackQSCPossible.Push(Black_QueenSide_Castling);
                BlackKSCPossible.Push(Black_KingSide_Castling);
            }

            // Promotion replaces the pawn on the end square with the chosen piece of the mover's
            // colour.
            if (m.MoveType == ChessMoveType.PawnPromote) {
                ChessPiece promoted = new ChessPiece(m.PromotionPiece, CurrentPlayer);
                SetPieceAtPosition(m.EndPosition, promoted);
                UpdateAdvantage(promoted);
            } else if ((CurrentPlayer == WHITE_PLAYER && White_KingSide_Castling || CurrentPlayer == BLACK_PLAYER && Black_KingSide_Castling) && m.MoveType == ChessMoveType.CastleKingSide) {
                // moves rook to opposite side of the king(moves the king two positions over to the right)
                BoardPosition rook_pos = m.StartPosition.Translate(0, 3);
                ChessPiece moved_rook = GetPieceAtPosition(rook_pos);
                SetPieceAtPosition(m.StartPosition.Translate(0, 1), moved_rook);
                SetPieceAtPosition(m.EndPosition, onStart);
                RemovePieceAtPosition(rook_pos, moved_rook);
            } else if ((CurrentPlayer == WHITE_PLAYER && White_QueenSide_Castling || CurrentPlayer == BLACK_PLAYER && Black_QueenSide_Castling) && m.MoveType == ChessMoveType.CastleQueenSide) {
                // moves rook to opposite side of the king(moves the king two positions over to the left)
                BoardPosition rook_pos = m.StartPosition.Translate(0, -4);
                ChessPiece moved_rook = GetPieceAtPosition(rook_pos);
                SetPieceAtPosition(m.StartPosition.Translate(0, -1), moved_rook);
                SetPieceAtPosition(m.EndPosition, onStart);
                RemovePieceAtPosition(rook_pos, moved_rook);
            }
            else {
                SetPieceAtPosition(m.EndPosition, onStart);
            }
            // updates the original position to be empty.
            RemovePieceAtPosition(m.StartPosition, onStart);

            // push to move history
            mMoveHistory.Push(m);
            // Players are switched before the histories are pushed, so each top entry describes
            // the position after the move.
            SwitchPlayer();
            AdvantageHistory.Push(CurrentAdvantage);
            Black_Points_History.Push(Blacks_Points);
            White_Points_History.Push(Whites_Points);
        }
        private void SwitchPlayer() {
            if (CurrentPlayer == WHITE_PLAYER) {
                CurrentPlayer = BLACK_PLAYER;
            } else {
                CurrentPlayer = WHITE_PLAYER;
            }
        }
        /// <summary>
        /// Returns true if the given position is at the end of the board. That means row = 0 for white and row = 7 for black.
        /// </summary>
        private bool IsAtEndOfRow(int player, BoardPosition position) {
            return (player == WHITE_PLAYER && position.Row == 0) || (player == BLACK_PLAYER && position.Row == 7);// checks position for pawn to see if it is at last row to promote 
        }
        /// <summary>
        /// Updates the current point advantage based on the given captured or promoted piece.
        /// </summary>
        /// <param name="CapturedPiece"> The piece that was captured or promoted </param>
        private void UpdateAdvantage(ChessPiece CapturedPiece) {
            // Player 0 with value 0 means neither side is ahead.
            var player = 0;
            var value = 0;
            if (CapturedPiece.PieceType == ChessPieceType.Empty) {
                //Do Nothing
            } else {
                // For example, at 37 each, white capturing a piece worth 3 leaves black 34 and
                // gives (WHITE_PLAYER, 3).
                if (CapturedPiece.Player != CurrentPlayer) { // captured a piece
                    if (CurrentPlayer == BLACK_PLAYER) {
                        Whites_Points -= CapturedPiece.PointValue;
                    } if (CurrentPlayer == WHITE_PLAYER) {
                        Blacks_Points -= CapturedPiece.PointValue;
                    }
                } else { // captured own piece
                    // Reached for promotions, where the promoted piece belongs to the mover. That
                    // side's total grows by its PointValue minus one.
                    if (CurrentPlayer == BLACK_PLAYER) {
                        Blacks_Points += CapturedPiece.PointValue - 1;
                    } if (CurrentPlayer == WHITE_PLAYER) {
                        Whites_Points += CapturedPiece.PointValue - 1;
                    }
                }
                if (Blacks_Points > Whites_Points) {
                    player = BLACK_PLAYER;
                    value = Blacks_Points - Whites_Points;
                }
                if (Blacks_Points < Whites_Points) {
                    player = WHITE_PLAYER;
                    value = Whites_Points - Blacks_Points;
                }
                if (Blacks_Points == Whites_Points) {
                    player = 0;
                    value = 0;
                }
                CurrentAdvantage = new GameAdvantage(player, value);
            }
        }
        /// <summary>
        /// Sets the position to be an "empty" character.
        /// </summary>
        private void RemovePieceAtPosition(BoardPosition position, ChessPiece piece) {
            // Clears only the board for this piece's colour and type. If the piece passed in is
            // Empty or differs from what is on the square, nothing changes.
            int BitLocation = GetBoardIndexAtPosition(position); // Return bit index for position

            ulong bitPair = (1UL << BitLocation);   // Left Shifts 1 by index to get matching bit for Position

            if(piece.Player == WHITE_PLAYER) {
                if(piece.PieceType == ChessPieceType.Pawn) {
                    White_Pawn &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.Bishop) {
                    White_Bishop &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.Rook) {
                    White_Rook &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.Knight) {
                    White_Knight &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.King) {
                    White_King &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.Queen) {
                    White_Queen &= ~(bitPair);
                    return;
                }
            }

            // BLACK_PLAYER -- only other available player
            if (piece.Player == BLACK_PLAYER) {
                if (piece.PieceType == ChessPieceType.Pawn) {
                    Black_Pawn &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.Bishop) {
                    Black_Bishop &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.Rook) {
                    Black_Rook &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.Knight) {
                    Black_Knight &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.King) {
                    Black_King &= ~(bitPair);
                    return;
                } else if (piece.PieceType == ChessPieceType.Queen) {
                    Black_Queen &= ~(bitPair);
                    return;
                }
            }

        }
        /// <summary>
        /// Reverts the game state by one turn. Needed for move validation.
        /// </summary>
        public void UndoLastMove() {
            // somehow trying to undo board without having stuff
            if (mMoveHistory.Count == 0) {
                // Resets the turn, the draw counter and the castling flags, then throws. The
                // bitboards and other histories are not touched.
                CurrentPlayer = WHITE_PLAYER;
                DrawCounter = 0;
                White_KingSide_Castling = true;
                White_QueenSide_Castling = true;
                Black_KingSide_Castling = true;
                Black_QueenSide_Castling = true;
                throw new InvalidOperationException("Can't Undo when there are no moves to undo");
            }
            // Switch back first, so CurrentPlayer is the side whose move is being undone. The
            // castling stacks, the promotion pawn and the rook rebuild all depend on it.
            SwitchPlayer();
            // peeking i stacks to start undoing
            if (DrawCounterHistory.Count != 0) {
                DrawCounterHistory.Pop();
                if (DrawCounterHistory.Count != 0) {
                    DrawCounter = DrawCounterHistory.Peek();
                } else {  // needed for undoing moves in hypothetical stuff
                    DrawCounter = 0;
                }
            } else {
                DrawCounter = 0;
            }

            // Only the mover's castling stacks were pushed, so only they are popped.
            if (CurrentPlayer == WHITE_PLAYER) {
                WhiteQSCPossible.Pop();
                White_QueenSide_Castling = WhiteQSCPossible.Peek();
                WhiteKSCPossible.Pop();
                White_KingSide_Castling = WhiteKSCPossible.Peek();
            } else if (CurrentPlayer == BLACK_PLAYER) {
                BlackQSCPossible.Pop();
                Black_QueenSide_Castling = BlackQSCPossible.Peek();
                BlackKSCPossible.Pop();
                Black_KingSide_Castling = BlackKSCPossible.Peek();
            }
            // gets the lastmove
            ChessMove lastMove = mMoveHistory.Peek();
            // getting the end piece
            ChessPiece endPieceP = GetPieceAtPosition(lastMove.EndPosition);
            // removes piece in end slot
            RemovePieceAtPosition(lastMove.EndPosition, endPieceP);
            // A promoted piece goes back to the start square as a pawn of the mover's colour.
            if (lastMove.MoveType == ChessMoveType.PawnPromote) {
                ChessPiece pawn = new ChessPiece(ChessPieceType.Pawn, CurrentPlayer);
                SetPieceAtPosition(lastMove.StartPosition, pawn);
            } else {
                SetPieceAtPosition(lastMove.StartPosition, endPieceP);
            }
            // setting the new board state  only worried about the specific cases here
            if (lastMove.MoveType == ChessMoveType.CastleKingSide) {
                ChessPiece rook = new ChessPiece(ChessPieceType.Rook, CurrentPlayer);
                ChessPiece king = new ChessPiece(ChessPieceType.King, CurrentPlayer);
                BoardPosition oldrookpos, kingpos;
                if( CurrentPlayer == WHITE_PLAYER) {
                    kingpos = new BoardPosition(7, 4);
                    oldrookpos = new BoardPosition(7, 7);
                } else {
                    kingpos = new BoardPosition(0, 4);
                    oldrookpos = new BoardPosition(0, 7);
                }
                SetPieceAtPosition(oldrookpos, rook);
                RemovePieceAtPosition(oldrookpos.Translate(0, -2), rook);
                SetPieceAtPosition(kingpos, king);
            } else if(lastMove.MoveType == ChessMoveType.CastleQueenSide) {
                ChessPiece rook = new ChessPiece(ChessPieceType.Rook, CurrentPlayer);
                ChessPiece king = new ChessPiece(ChessPieceType.King, CurrentPlayer);
                BoardPosition oldrookpos, kingpos;
                if (CurrentPlayer == WHITE_PLAYER) {
                    kingpos = new BoardPosition(7, 4);
                    oldrookpos = new BoardPosition(7, 0);
                } else {
                    kingpos = new BoardPosition(0, 4);
                    oldrookpos = new BoardPosition(0, 0);
                }
                SetPieceAtPosition(oldrookpos, rook);
                RemovePieceAtPosition(oldrookpos.Translate(0, 3), rook);
                SetPieceAtPosition(kingpos, king);
            }
            // This must come after the mover has been lifted off the end square. For a plain move
            // the tuple holds an Empty piece with player 0, which SetPieceAtPosition ignores. For
            // en passant it puts the pawn back behind the end square, where it was taken.
            SetPieceAtPosition(CapturedPieceHistory.Peek().Item2, CapturedPieceHistory.Peek().Item1);// puts the captured piece back at its position
            CapturedPieceHistory.Pop();

            // The base entries pushed by the constructors keep Peek valid after Pop.
            AdvantageHistory.Pop();
            CurrentAdvantage = AdvantageHistory.Peek();
            Black_Points_History.Pop();
            Blacks_Points = Black_Points_History.Peek();
            White_Points_History.Pop();
            Whites_Points = White_Points_History.Peek();
            // Popped last, so the Peek above still refers to the move being undone.
            mMoveHistory.Pop();
        }

        /// <summary>
        /// Gets the piece at the given position.
        /// </summary>
        public ChessPiece GetPieceAtPosition(BoardPosition position) {
            int BitLocation = GetBoardIndexAtPosition(position); // Return bit index for position

            ulong bitPair = (1UL << BitLocation);   // Left Shifts 1 by index to get matching bit for Position

            // Boards are tested in a fixed order and the first match wins. With consistent boards
            // each bit is set on at most one board.
            ulong Pawn_W = bitPair & White_Pawn;  //  Anding with 1 will yield value of 1, and all zeroes.
            if (Pawn_W != 0) {
                return new ChessPiece(ChessPieceType.Pawn, WHITE_PLAYER);
            } else {
                ulong Pawn_B = bitPair & Black_Pawn;
                if (Pawn_B != 0) {
                    return new ChessPiece(ChessPieceType.Pawn, BLACK_PLAYER);
                } else {
                    ulong Rook_W = bitPair & White_Rook;
                    if (Rook_W != 0) {
                        return new ChessPiece(ChessPieceType.Rook, WHITE_PLAYER);
                    } else {
                        ulong Rook_B = bitPair & Black_Rook;
                        if (Rook_B != 0) {
                            return new ChessPiece(ChessPieceType.Rook, BLACK_PLAYER);
                        } else {
                            ulong Bishop_W = bitPair & White_Bishop;
                            if (Bishop_W != 0) {
                                return new ChessPiece(ChessPieceType.Bishop, WHITE_PLAYER);
                            } else {
                                ulong Bishop_B = bitPair & Black_Bishop;
                                if (Bishop_B != 0) {
                                    return new ChessPiece(ChessPieceType.Bishop, BLACK_PLAYER);
                                } else {
                                    ulong Knight_W = bitPair & White_Knight;
                                    if (Knight_W != 0) {
                                        return new ChessPiece(ChessPieceType.Knight, WHITE_PLAYER);
                                    } else {
                                        ulong Knight_B = bitPair & Black_Knight;
                                        if (Knight_B != 0) {
                                            return new ChessPiece(ChessPieceType.Knight, BLACK_PLAYER);
                                        } else {
                                            ulong Queen_W = bitPair & White_Queen;
                                            if (Queen_W != 0) {
                                                return new ChessPiece(ChessPieceType.Queen, WHITE_PLAYER);
                                            } else {
                                                ulong Queen_B = bitPair & Black_Queen;
                                                if (Queen_B != 0) {
                                                    return new ChessPiece(ChessPieceType.Queen, BLACK_PLAYER);
                                                } else {
                                                    ulong King_W = bitPair & White_King;
                                                    if (King_W != 0) {
                                                        return new ChessPiece(ChessPieceType.King, WHITE_PLAYER);
                                                    } else {
                                                        ulong King_B = bitPair & Black_King;
                                                        if (King_B != 0) {
                                                            return new ChessPiece(ChessPieceType.King, BLACK_PLAYER);
                                                        } else {
                                                            // An empty square reports player 0 (EMPTY_SPACE).
                                                            return new ChessPiece(ChessPieceType.Empty, EMPTY_SPACE);
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Helper function to return our bit index
        public int GetBoardIndexAtPosition(BoardPosition position) {
            int row = position.Row;
            int col = position.Col;
            // Convention follows that all Bit Positions are read from Right to Left
            // With the following code, we calcuate its equivalent shift position for the appropiate Position provided
            return ((7 - row) * 8 + (7 - col));
        }
        /// <summary>
        /// Returns the player id (matching a position in the Players array) for the piece at the
        /// given position on the board.
        /// </summary>
        public int GetPlayerAtPosition(BoardPosition pos) {
            return GetPieceAtPosition(pos).Player;
        }

        /// <summary>
        /// Returns true if the given position is empty, false otherwise.
        /// </summary>
        public bool PositionIsEmpty(BoardPosition pos) {
            // An off-board position counts as neither empty nor enemy.
            if (!PositionInBounds(pos)) {
                return false;
            }

            return (GetPieceAtPosition(pos).PieceType.Equals(ChessPieceType.Empty));
        }
        /// <summary>
        /// Returns true if the given position holds a piece that is not the given player.
        /// </summary>
        public bool PositionIsEnemy(BoardPosition pos, int player) {
            if (!PositionInBounds(pos)) {
                return false;
            }
            // Empty squares and the given player's own pieces are not enemies.
            return !PositionIsEmpty(pos) && !GetPieceAtPosition(pos).Player.Equals(player);
        }
        /// <summary>
        /// Returns true if the given position is a valid position in the game board.
        /// </summary>
        public static bool PositionInBounds(BoardPosition pos) {
            if (pos.Row > -1 && pos.Row < BoardSize) {
                if (pos.Col > -1 && pos.Col < BoardSize) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns a list of all positions holding the given piece type of the given player.
        /// </summary>
        public IEnumerable<BoardPosition> GetPositionsOfPiece(ChessPieceType piece, int player) {
            var positions = new List<BoardPosition>();
            // Row-major scan from (0,0), which fixes the order of the results.
            for (int i = 0; i < BoardSize; i++) {
                for (int j = 0; j < BoardSize; j++) {
                    BoardPosition pos = new BoardPosition(i, j);
                    ChessPiece current_piece = GetPieceAtPosition(pos);
                    if (current_piece.Player == player && current_piece.PieceType == piece) {
                        positions.Add(pos);
                    }
                }
            }
            return positions;
        }

        /// <summary>
        /// Returns true if the given position can be captured by the given other player, false otherwise.
        /// </summary>
        public bool PositionIsThreatened(BoardPosition position, int byPlayer) {
            // Rebuilds the opponent's whole attack set on every call.
            ISet<BoardPosition> theAttackedPositions = GetAttackedPositions(byPlayer);
            if (theAttackedPositions.Contains(position)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a collection of all positions threatened by the given player.
        /// </summary>
        public ISet<BoardPosition> GetAttackedPositions(int byPlayer) {
            HashSet<BoardPosition> set_of_attacked_positions = new HashSet<BoardPosition>();
            Array piecetypevalues = Enum.GetValues(typeof(ChessPieceType));
            foreach (ChessPieceType ptype in piecetypevalues) {
                if (ptype == ChessPieceType.Empty) {
                    continue;
                } else {
                    IEnumerable<BoardPosition> piecePos = GetPositionsOfPiece(ptype, byPlayer);
                    foreach (BoardPosition pos in piecePos) {
                        ChessPiece piece = GetPieceAtPosition(pos);
                        if (ptype == ChessPieceType.Pawn) { // a pawn threatens its two forward diagonals, not the squares ahead of it
                            int forward = byPlayer == WHITE_PLAYER ? -1 : 1;
                            // The attacker's own pieces are left out and empty squares are kept,
                            // so a king cannot step onto a square a pawn covers.
                            set_of_attacked_positions.UnionWith(new[] { pos.Translate(forward, -1), pos.Translate(forward, 1) }
                                .Where(p => PositionInBounds(p) && GetPlayerAtPosition(p) != byPlayer));
                        } else {
                            // Uses the unfiltered per-piece overload on purpose. The filtered
                            // GetPossibleMoves() calls HypotheticalApplyMove, which calls
                            // PositionIsThreatened, which comes back here, so switching overloads
                            // would recurse. The filtered version also only looks at
                            // CurrentPlayer's pieces.
                            set_of_attacked_positions.UnionWith(GetPossibleMoves(pos, piece).Select(m => m.EndPosition));
                        }
                    }
                }

            }
            return set_of_attacked_positions;
        }
        /// <summary>
        /// Sets the position to be occupied by the given piece.
        /// </summary>
        private void SetPieceAtPosition(BoardPosition position, ChessPiece piece) {
            // Only the other side's boards are cleared, so the square must not hold a different
            // piece of the same side. Otherwise two boards share the bit and GetPieceAtPosition
            // returns whichever it checks first. A piece with player 0 (Empty) changes nothing.
            int BitLocation = GetBoardIndexAtPosition(position); // Return bit index for position

            ulong bitPair = (1UL << BitLocation);   // Left Shifts 1 by index to get matching bit for Position

            // only one should be true
            if (piece.Player == WHITE_PLAYER) {
                Black_Pawn &= ~(bitPair);   //removes from any possible black pieces with overlapping bit, then add white piece.
                Black_Rook &= ~(bitPair);
                Black_Knight &= ~(bitPair);
                Black_Bishop &= ~(bitPair);
                Black_Queen &= ~(bitPair);
                Black_King &= ~(bitPair);
                if (piece.PieceType == ChessPieceType.Pawn) {
                    White_Pawn |= bitPair;
                    return;
                } else if (piece.PieceType == ChessPieceType.Bishop) {
                    White_Bishop |= bitPair;
                    return;
                } else if (piece.PieceType == ChessPieceType.Rook) {
                    White_Rook |= bitPair;
                    return;
                } else if (piece.PieceType == ChessPieceType.Knight) {
                    White_Knight |= bitPair;
                    return;
                } else if (piece.PieceType == ChessPieceType.King) {
                    White_King |= bitPair;
                    return;
                } else if (piece.PieceType == ChessPieceType.Queen) {
                    White_Queen |= bitPair;
                    return;
                }
            }


            // BLACK_PLAYER -- only other available player
            if (piece.Player == BLACK_PLAYER) {
                White_Pawn &= ~(bitPair);   //removes from any possible white pieces with overlapping bit, then add black piece.
                White_Rook &= ~(bitPair);
                White_Knight &= ~(bitPair);
                White_Bishop &= ~(bitPair);
                White_Queen &= ~(bitPair);
                White_King &= ~(bitPair);
                if (piece.PieceType == ChessPieceType.Pawn) {
                    Black_Pawn |= bitPair;
                } else if (piece.PieceType == ChessPieceType.Bishop) {
                    Black_Bishop |= bitPair;
                } else if (piece.PieceType == ChessPieceType.Rook) {
                    Black_Rook |= bitPair;
                } else if (piece.PieceType == ChessPieceType.Knight) {
                    Black_Knight |= bitPair;
                } else if (piece.PieceType == ChessPieceType.King) {
                    Black_King |= bitPair;
                } else if (piece.PieceType == ChessPieceType.Queen) {
                    Black_Queen |= bitPair;
                }
            }
        }

        #region IGameBoard implementation
        IEnumerable<IGameMove> IGameBoard.GetPossibleMoves() {
            return GetPossibleMoves();
        }

        void IGameBoard.ApplyMove(IGameMove m) {
            // Any IGameMove that is not a ChessMove is passed on as null.
            ApplyMove(m as ChessMove);
        }

        /// <summary>
        /// The same list as MoveHistory, seen through the interface type.
        /// </summary>
        IReadOnlyList<IGameMove> IGameBoard.MoveHistory => mMoveHistory;
        #endregion
    }
}
