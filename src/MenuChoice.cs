/*
 * Represents one menu line: a display label, optionally followed by a list of selectable values
 * with a wrapping selected index. The selected value can be read as an object, a string or an int.
 * It can be set by index or by matching its string form. Render draws the label and current value
 * centered on x 160, and RenderSelection fills a highlight box sized to that same text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace G19Uno
{
    public class MenuChoice
    {
        public string Name;
        public string DisplayName;
        public List<object> Values = new List<object>();
        int m_SelValueIdx;
        
        #region Properties

        /// <summary>
        /// Wraps by only one step: with 5 values, 5 becomes 0 and -1 becomes 4, but 7 also becomes
        /// 0 rather than 2. With no values, any non-negative index becomes 0.
        /// </summary>
        public int SelValueIdx
        {
            get { return m_SelValueIdx; }
            set 
            {
                if (value >= Values.Count)
                    m_SelValueIdx = 0;
                else if (value < 0)
                    m_SelValueIdx = Values.Count - 1;
                else
                    m_SelValueIdx = value; 
            }
        }

        public object SelectedValue
        {
            get 
            {
                if (Values.Count > 0)
                    return Values[SelValueIdx];
                return null;
            }
        }

        public string SelectedStrValue
        {
            get 
            {
                if (Values.Count > 0)
                    return Values[SelValueIdx].ToString();
                return null;
            }
        }

        /// <summary>
        /// Unboxes the stored object, so it works only when the value was added as an int; other
        /// types throw InvalidCastException.
        /// </summary>
        public int SelectedIntValue
        {
            get
            {
                if (Values.Count > 0)
                    return (int)Values[SelValueIdx];
                else
                    throw new Exception("This choice has no values. Can not retrieve Selected Int Value.");
            }
        }
        #endregion //Properties

        public MenuChoice(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        /// <summary>
        /// The default index goes through the wrapping setter, so an out-of-range default still
        /// lands inside the list.
        /// </summary>
        public MenuChoice(string name, string displayName, int defaultIdx, params object[] values)
        {
            Name = name;
            DisplayName = displayName;
            foreach (object o in values)
            {
                Values.Add(o);
            }
            SelValueIdx = defaultIdx;
        }

        /// <summary>
        /// Used when the default comes from a stored setting. The setting's text must match some
        /// value's ToString, or construction throws.
        /// </summary>
        public MenuChoice(string name, string displayName, string setDefaultByStr, params object[] values)
        {
            Name = name;
            DisplayName = displayName;
            foreach (object o in values)
            {
                Values.Add(o);
            }
            SetSelectedValueByStr(setDefaultByStr);
        }

        /// <summary>
        /// Compares ToString forms, so the boxed int 7 matches "7". If values repeat, the first
        /// match wins.
        /// </summary>
        public void SetSelectedValueByStr(string value)
        {
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].ToString() == value)
                {
                    SelValueIdx = i;
                    return;
                }
            }
            throw new Exception(string.Format("\"{0}\" was not found in the list of values.", value));
        }

        /// <summary>
        /// The box's x is 160 minus half the width, which centers it on the 320-pixel-wide screen.
        /// Measuring the same text that Render draws keeps the box and the text aligned.
        /// </summary>
        public void RenderSelection(ref Graphics g, ref Font font, Brush selColor, float y, float textHeight)
        {
            float width;
            if (Values.Count == 0)
            {
                width = g.MeasureString(DisplayName, font).Width;
            }
            else
            {
                width = g.MeasureString(DisplayName + SelectedStrValue, font).Width;
            }

            g.FillRectangle(selColor, 160.0f - width / 2.0f, y, width, textHeight);
        }

        public void Render(ref Graphics g, ref Font font, Brush foreColor, float y)
        {
            if (Values.Count == 0)
            {
                g.DrawString(DisplayName, font, foreColor, new PointF(160.0f - (g.MeasureString(DisplayName, font).Width / 2.0f), y));
            }
            else
            {
                g.DrawString(DisplayName + SelectedStrValue, font, foreColor, new PointF(160.0f - (g.MeasureString(DisplayName + SelectedStrValue, font).Width / 2.0f), y));
            }
        }
    }
}
