namespace Zendedex.BoardGames.Chess.Model {
    /// <summary>
    /// A chess piece of one type, owned by one player.
    /// </summary>
    public struct ChessPiece {
        /// <summary>
        /// The piece on an empty square.
        /// </summary>
        public static ChessPiece Empty { get; } = new ChessPiece(ChessPieceType.Empty, 0);

        /// <summary>
        /// The type of the piece.
        /// </summary>
        public ChessPieceType PieceType { get; }
        /// <summary>
        /// The player who owns the piece: 1 for white, 2 for black, 0 for an empty square.
        /// </summary>
        public int Player { get; }

        /// <summary>
        /// Creates a piece of the given type for the given player.
        /// </summary>
        public ChessPiece(ChessPieceType pieceType, int player) {
            PieceType = pieceType;
            Player = player;
        }

        /// <summary>
        /// The material value of the piece: pawn 1, knight and bishop 3, rook 5, queen 9, king and empty 0.
        /// </summary>
        public int PointValue {
            get {
                switch (PieceType) {
                    case ChessPieceType.Pawn:
                        return 1;
                    case ChessPieceType.Knight:
                    case ChessPieceType.Bishop:
                        return 3;
                    case ChessPieceType.Rook:
                        return 5;
                    case ChessPieceType.Queen:
                        return 9;
                    default:
                        return 0;
                }
            }
        }
    }
}
