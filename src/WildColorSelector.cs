/*
 * Shows the color picker for a wild card. A texture sheet holds four 96-pixel frames, one per
 * color, and the frame at SelectedColorIdx is drawn centered on the screen. Setting the index
 * recomputes the source rectangle, and SelectedCardColor turns the index into a card color.
 */
using System.Drawing;

namespace G19Uno 
{ 
    public class WildColorSelector
    {
        private const int SheetFrameSize = 96;
        /// <summary>
        /// Loaded when the type is first used, so a missing file surfaces as a
        /// TypeInitializationException.
        /// </summary>
        private static readonly Image TextureSheet = Utils.TextureFromDisk("Misc/WildColorSelectorSheet.png");
        /// <summary>
        /// 112 plus half of 96 is 160, and 72 plus 48 is 120, which is the center of the 320 by 240
        /// screen.
        /// </summary>
        private static readonly Rectangle DrawRect = new Rectangle(112, 72, SheetFrameSize, SheetFrameSize);

        private Rectangle SourceRect = new Rectangle(0, 0, SheetFrameSize, SheetFrameSize);

        public static WildColorSelector Instance = new WildColorSelector();

        int m_SelectedColorIdx;
        public int SelectedColorIdx
        {
            get { return m_SelectedColorIdx; }
            set
            {
                // Wraps one step either way, -1 to 3 and 4 to 0, so stepping left or right cycles
                // through the four colors. The frame's x is 96 times the index, from 0 to 288.
                if (value < 0)
                    m_SelectedColorIdx = 3;
                else if (value == 4)
                    m_SelectedColorIdx = 0;
                else
                    m_SelectedColorIdx = value;

                SourceRect = new Rectangle(SheetFrameSize * m_SelectedColorIdx, 0, SheetFrameSize, SheetFrameSize);
            }
        }

        public eCardColor SelectedCardColor
        {
            // Index 0 maps to the eCardColor with integer value 1, and index 3 maps to value 4.
            get { return (eCardColor)SelectedColorIdx + 1; }
        }

        public WildColorSelector()
        {
        }

        public void Render(ref Graphics g)
        {
            g.DrawImage(TextureSheet, DrawRect, SourceRect, GraphicsUnit.Pixel);
        }
    }
}
