/*
 * Choices for the AI's strategy; Normal and Hard play identically.
 */
namespace G19Uno
{
    public enum eAIDifficulty
    {
        Easy, Normal, Hard
    }
}
