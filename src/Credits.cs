/*
 * Shows a scrolling credits screen. The constructor reads Menu/Credits.xml and turns each child of
 * the root into a title, a credit or a blank spacer. It then stacks their starting Y positions
 * downward from 240. Each render draws the base background, then every item shifts itself up and
 * draws centred text. ESC or Select replaces the active menu with a new main menu.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Drawing;

namespace G19Uno
{
    class CreditItem
    {
        private static readonly Font TitleFont = new Font("Arial", 16, FontStyle.Regular);
        private static readonly Font CreditFont = new Font("Arial", 12, FontStyle.Regular);

        private Font ActiveFont;
        private string Credit;
        public PointF Location;
        private bool IsSectionSpace;
        private int m_Height;

        public int Height 
        {
            get
            {
                return m_Height;
            }
            set
            {
                m_Height = value;
            }
        }
 
        // Constructor for the space between sections
        public CreditItem()
        {
            IsSectionSpace = true;
            Height = 15;
        }

        // Constructor for a credit
        public CreditItem(string credit, bool isTitle)
        {
            Credit = credit;
            
            // Titles get the 16pt font and a 27 px row; credits get the 12pt font and a 20 px row.
            if (isTitle)
            {
                ActiveFont = TitleFont;
                Height = 27;
            }
            else
            {
                ActiveFont = CreditFont;
                Height = 20;
            }
        }

        public void MoveAndRender(ref Graphics g)
        {
            // Spacers return before moving, so their Location.Y never changes; they only add
            // height during layout. Other items centre on x=160 and rise 0.9 px per render call,
            // so scroll speed follows the render timer interval.
            if (IsSectionSpace)
                return;

            // Center text
            Location.X = (160 - g.MeasureString(Credit, ActiveFont).Width / 2);

            // Move upwards
            Location.Y -= 0.9f;

            // Render text itself
            g.DrawString(Credit, ActiveFont, Brushes.Blue, Location);
        }
    }

    public class CreditsMenu : BaseMenu
    {
        List<CreditItem> Credits = new List<CreditItem>();

        /// <summary>
        /// Switches the render timer to the moving interval so the scroll advances smoothly;
        /// MainMenu's constructor sets it back to the regular interval.
        /// </summary>
        public CreditsMenu()
        {
            BGImage = Utils.TextureFromDisk("Backgrounds/BlueBubbles.png");

            XDocument credits = XDocument.Load("Menu/Credits.xml");

            // Create all rows
            foreach (XElement element in credits.Root.Elements())
            {
                // Any element not named Title or Credit becomes a 15 px spacer, and its text is
                // ignored.
                if (element.Name == "Title")
                    Credits.Add(new CreditItem(element.Value, true));
                else if (element.Name == "Credit")
                    Credits.Add(new CreditItem(element.Value, false));
                else
                    Credits.Add(new CreditItem());
            }

            // Calculate offsets
            if (Credits.Count > 0)
            {
                // Each item's Y is the previous item's Y plus the previous item's height, so a
                // title, a credit and then a spacer start at 240, 267 and 287.
                int sy = 240;

                Credits[0].Location.Y = sy;

                for (int idx = 1; idx < Credits.Count; idx++)
                    Credits[idx].Location.Y = (sy += Credits[idx - 1].Height);
            }

            // Raise render timer
            frmMain.RenderTimer.Interval = SettingsMgr.Instance.MovingRenderTimerIntervalInMS;
        }

        /// <summary>
        /// Every other button is ignored, so the base choice navigation never runs on this screen.
        /// </summary>
        public override void HandleInput(uint buttons)
        {
            // ESC or Select goes back
            if (((buttons & (uint)eGamePadButtons.BTN_ESC) == (uint)eGamePadButtons.BTN_ESC) ||
                ((buttons & (uint)eGamePadButtons.BTN_SELECT) == (uint)eGamePadButtons.BTN_SELECT))
                Engine.ActiveMenu = new MainMenu();
        }

        public override void Render(ref Graphics g)
        {
            // Render Background
            base.Render(ref g);

            // Move credits and render them
            foreach (CreditItem item in Credits)
                item.MoveAndRender(ref g);
        }
    }
}
