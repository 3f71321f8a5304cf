namespace G19Uno
{
    /// <summary>
    /// Number is aligned with the direction the turn should move in.
    /// </summary>
    public enum eRotatingDirection
    {
        /// <summary>
        /// The values are added to a player index to step the turn in either direction.
        /// </summary>
        CW = 1, CCW = -1
    }
}
