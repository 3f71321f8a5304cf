/*
 * Draws the red "Skip Turn" label along the bottom of the screen and, while HasFocus is set, a red
 * box around that strip.
 */
using System.Drawing;

namespace G19Uno
{
    public class SkipTurnHelper
    {
        private Font Font = new Font("Arial", 8, FontStyle.Regular);
        private Point TextLocation = new Point(135, 227);
        private Rectangle SelectionRect = new Rectangle(0, 227, 319, 12);

        private const string SkipTurnText = "Skip Turn";
        private const int BottomOffsetY = 13;

        private Pen RectPen = new Pen(Brushes.Red);

        /// <summary>
        /// Set by other code; Level renders this helper every frame while a game runs.
        /// </summary>
        public bool HasFocus = false;

        public void Render(ref Graphics g)
        {
            g.DrawString(SkipTurnText, Font, Brushes.Red, TextLocation);

            if (HasFocus)
                g.DrawRectangle(RectPen, SelectionRect);
        }
    }
}
