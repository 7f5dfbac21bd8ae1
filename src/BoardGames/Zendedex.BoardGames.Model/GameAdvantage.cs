namespace Zendedex.BoardGames.Model {
    /// <summary>
    /// The player who is ahead in a game, and by how much.
    /// </summary>
    public struct GameAdvantage {
        /// <summary>
        /// The player who is ahead, or 0 when neither is.
        /// </summary>
        public int Player { get; }
        /// <summary>
        /// How far the player is ahead.
        /// </summary>
        public int Advantage { get; }

        /// <summary>
        /// Creates an advantage of the given size for the given player.
        /// </summary>
        public GameAdvantage(int player, int advantage) {
            Player = player;
            Advantage = advantage;
        }
    }
}
