using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace G19Uno
{
    /// <summary>
    /// Base for the vertical choice menus. Subclasses fill Choices and react through SelectChoice.
    /// </summary>
    public class BaseMenu
    {
        // Event that is fired when a choice has been selected
        public delegate void OnSelectChoice(MenuChoice choice);
        public event OnSelectChoice SelectChoice;

        // Images to use in this menu
        protected Image BGImage;

        // Default Font used for all choices
        protected Font ChoiceFont = new Font("Arial", 16, FontStyle.Regular);
        // Vertical Offset the first choice
        protected float ChoiceOffsetTop = 40;
        // Spacing inbetween the entries
        protected float ChoiceSpacingY = 3;

        // All choices that shall be rendered
        protected List<MenuChoice> Choices = new List<MenuChoice>();

        // Selected option
        private int m_SelChoiceIdx = 0;

        // Brush to use for rendering the choices
        protected Brush ChoiceForeColor = Brushes.White;

        // Currently selected choice under cursor
        public int SelChoiceIdx
        {
            // Moving past either end wraps around. UP on the first choice goes to the last, and
            // DOWN on the last goes to the first.
            get
            {
                return m_SelChoiceIdx;
            }
            set
            {
                if (value >= Choices.Count)
                    m_SelChoiceIdx = 0;
                else if (value < 0)
                    m_SelChoiceIdx = Choices.Count - 1;
                else
                    m_SelChoiceIdx = value;
            }
        }

        public BaseMenu()
        {
        }

        // Adds a choice to the given menu, no options
        public void AddChoice(string name, string displayName)
        {
            Choices.Add(new MenuChoice(name, displayName));
        }

        // Adds a choice to the given menu, with options and a default index
        public void AddChoice(string name, string displayName, int defaultIdx, params object[] values)
        {
            Choices.Add(new MenuChoice(name, displayName, defaultIdx, values));
        }

        // Adds a choice to the given menu, with options and a default value
        public void AddChoice(string name, string displayName, string setDefaultByStr, params object[] values)
        {
            Choices.Add(new MenuChoice(name, displayName, setDefaultByStr, values));
        }

        public MenuChoice ChoiceByName(string name)
        {
            return Choices.Find(c => c.Name == name);
        }

        public virtual void HandleInput(uint buttons)
        {
            // Only one button is acted on per call, in this priority: up, down, left, right, ESC,
            // select. ESC does nothing here.
            if ((buttons & (uint)eGamePadButtons.BTN_UP) == (uint)eGamePadButtons.BTN_UP)
                SelChoiceIdx--;
            else if ((buttons & (uint)eGamePadButtons.BTN_DOWN) == (uint)eGamePadButtons.BTN_DOWN)
                SelChoiceIdx++;
            else if ((buttons & (uint)eGamePadButtons.BTN_LEFT) == (uint)eGamePadButtons.BTN_LEFT)
            {
                // Left and right change a value only on choices that have values, and other
                // choices ignore them.
                if (Choices[SelChoiceIdx].Values.Count > 0)
                    Choices[SelChoiceIdx].SelValueIdx--;
            }
            else if ((buttons & (uint)eGamePadButtons.BTN_RIGHT) == (uint)eGamePadButtons.BTN_RIGHT)
            {
                if (Choices[SelChoiceIdx].Values.Count > 0)
                    Choices[SelChoiceIdx].SelValueIdx++;
            }
            else if ((buttons & (uint)eGamePadButtons.BTN_ESC) == (uint)eGamePadButtons.BTN_ESC)
                return;
            else if ((buttons & (uint)eGamePadButtons.BTN_SELECT) == (uint)eGamePadButtons.BTN_SELECT)
            {
                // All options that have to do with Menus, Games, etc are handled in the menu directly
                if (SelectChoice != null)
                    SelectChoice(Choices[SelChoiceIdx]);
            }
        }

        public virtual void Render(ref Graphics g)
        {
            // Render background
            if (BGImage != null)
                g.DrawImage(BGImage, Utils.LCDRect);

            // Calculate choice height
            float choiceHeight = g.MeasureString(Utils.MEASURE_STR, ChoiceFont).Height;

            // Loop through all choices and display them
            for (int idx = 0; idx < Choices.Count; idx++)
            {
                // For example, with a row height of 25, the third choice (idx 2) starts at 40 + 2
                // × (25 + 3) = 96.
                float sy = ChoiceOffsetTop + idx * (choiceHeight + ChoiceSpacingY);

                // Render current selection rect
                if (idx == SelChoiceIdx)
                    Choices[idx].RenderSelection(ref g, ref ChoiceFont, Brushes.Gray, sy, choiceHeight);

                // Render selection itself
                Choices[idx].Render(ref g, ref ChoiceFont, ChoiceForeColor, sy);
            }
        }
    }
}
