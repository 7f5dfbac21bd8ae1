namespace Zendedex.BoardGames.Model {
    /// <summary>
    /// A single move in a game played on an IGameBoard.
    /// </summary>
    public interface IGameMove {
    }
}
