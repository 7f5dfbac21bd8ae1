namespace Zendedex.BoardGames.Chess.Model {
    /// <summary>
    /// The kinds of chess pieces; Empty marks a square with no piece.
    /// </summary>
    public enum ChessPieceType {
        Empty,
        Pawn,
        Knight,
        Bishop,
        Rook,
        Queen,
        King
    }
}
