namespace G19Uno
{
    /// <summary>
    /// Bits of the display's soft buttons, as the LCD reports them; Player names the same masks.
    /// </summary>
    public enum eGamePadButtons : uint
    {
        BTN_LEFT = 256, BTN_RIGHT = 512, BTN_SELECT = 1024, BTN_ESC = 2048, BTN_UP = 4096, BTN_DOWN = 8192
    }
}
