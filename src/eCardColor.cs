/*
 * Card colors; None marks cards not counted toward any color.
 */
namespace G19Uno
{
    public enum eCardColor
    {
        None, Red, Green, Blue, Yellow,
    }
}
