namespace G19Uno
{
    /// <summary>
    /// Describes the current mode the game is at.
    /// </summary>
    public enum eMode
    {
        /// <summary>
        /// Marks whether an AI or the human is to move, or whether the game has ended.
        /// </summary>
        AIs_Turn,
        Humans_Turn,
        GameFinished,
    }
}
