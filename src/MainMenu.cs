using System;
using System.Windows.Forms;
using System.Drawing;

namespace G19Uno
{
    public class MainMenu : BaseMenu
    {
        // Texture for the Background
        private static readonly Image bg = Utils.TextureFromDisk("Backgrounds/MainMenu.png");
        private static readonly Point VersionLocation = new Point(0, 226);

        public static string Version;
        static readonly Font VersionFont = new Font("Arial", 8, FontStyle.Regular);
        
        /// <summary>
        /// Resume is inserted only for a running game. That makes it index 1, which the
        /// preselection below relies on.
        /// </summary>
        public MainMenu()
        {
            BGImage = bg;
            AddChoice("newGame", "New Game");

            // Add Resume when the game is in progress
            if (Level.Instance.GameIsInProgress)
                AddChoice("resume", "Resume");

            AddChoice("options", "Options");
            AddChoice("credits", "Credits");
            AddChoice("exit", "Exit");

            SelectChoice += new OnSelectChoice(MainMenu_SelectChoice);

            // Select the resume option
            if (Level.Instance.GameIsInProgress)
                SelChoiceIdx = 1;

            // Lower the framerate of this menu
            frmMain.RenderTimer.Interval = SettingsMgr.Instance.RegularRenderTimerIntervalInMS;
        }

        ~MainMenu()
        {
            // Remove event handler when closing this menu.
            SelectChoice -= new OnSelectChoice(MainMenu_SelectChoice);
        }

        // Button has been pressed
        private void MainMenu_SelectChoice(MenuChoice choice)
        {
            // Names must match those passed to AddChoice. An unknown name throws.
            switch (choice.Name)
            {
                // The menu is closed before the new game is built.
                case "newGame":
                    // Close Menu
                    Engine.ActiveMenu = null;
                    // Start a new Game
                    Level.Instance.NewGame(SettingsMgr.Instance.AICount);
                    break;
                // Resume leaves the level untouched and only hides the menu.
                case "resume":
                    // Close Menu
                    Engine.ActiveMenu = null;
                    break;
                case "options":
                    // Open Option Menu
                    Engine.ActiveMenu = new OptionsMenu();
                    break;
                case "credits":
                    // Open Credits
                    Engine.ActiveMenu = new CreditsMenu();
                    break;
                case "exit":
                    // Close application
                    frmMain.Instance.Close();
                    break;
                default:
                    throw new Exception();
            }
        }

        public override void Render(ref Graphics g)
        {
            // Render Normal stuff
            base.Render(ref g);

            // Render additional info
            g.DrawString(Version, VersionFont, Brushes.Gray, VersionLocation);
        }
    }
}
