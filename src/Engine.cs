/*
 * Holds the active menu, initially a new main menu; menus replace or null it.
 */
namespace G19Uno
{
    public static class Engine
    {
        public static BaseMenu ActiveMenu = new MainMenu();
    }
}
