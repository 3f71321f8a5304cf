// Stand-in for the keyboard's LCD library, which needs the device and its Windows driver. The
// colour display (type 2, 320x240) is a small window: each LcdUpdateBitmap draws the bitmap it is
// handed there, and the window's keys are the soft buttons (arrows, Enter = select, Escape = back).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace G19Uno
{
    public static class DMcLgLCD
    {
        public delegate void cfgCallback(int cfgConnection);

        private static LcdWindow window;

        public static int LcdInit()
        {
            return 0;
        }

        public static int LcdDeInit()
        {
            return 0;
        }

        public static int LcdConnectEx(string appFriendlyName, int isAutostartable, int isPersistent)
        {
            return 1;
        }

        public static int LcdDisconnect(int connection)
        {
            return 0;
        }

        /// <summary>
        /// Only the colour display is attached; any other type answers -1.
        /// </summary>
        public static int LcdOpenByType(int connection, int deviceType)
        {
            if (deviceType != 2)
                return -1;
            window = new LcdWindow();
            window.Show();
            return 1;
        }

        public static int LcdClose(int device)
        {
            if (window != null)
                window.Close();
            window = null;
            return 0;
        }

        /// <summary>
        /// Copies the bitmap onto the window. The handle stays the caller's, to free once sent.
        /// </summary>
        public static int LcdUpdateBitmap(int device, IntPtr hBitmap, int deviceType)
        {
            Image frame = Image.FromHbitmap(hBitmap);
            if (window == null)
            {
                frame.Dispose();
                return -1;
            }
            window.ShowFrame(frame);
            return 0;
        }

        public static int LcdSetAsLCDForegroundApp(int device, int foregroundYesNoFlag)
        {
            return 0;
        }

        /// <summary>
        /// The window has no config button, so the callback is never called.
        /// </summary>
        public static int LcdSetConfigCallback(cfgCallback callback)
        {
            return 0;
        }

        /// <summary>
        /// The bits of the buttons held now, and of those pressed and let go since the last read.
        /// </summary>
        public static uint LcdReadSoftButtons(int device)
        {
            return window == null ? 0u : window.ReadButtons();
        }

        private class LcdWindow : Form
        {
            private Image frame;
            private uint held;
            private uint pressed;

            public LcdWindow()
            {
                Text = "LCD";
                ClientSize = new Size(320, 240);
                FormBorderStyle = FormBorderStyle.FixedSingle;
                MaximizeBox = false;
                DoubleBuffered = true;
            }

            public void ShowFrame(Image newFrame)
            {
                if (frame != null)
                    frame.Dispose();
                frame = newFrame;
                Invalidate();
            }

            public uint ReadButtons()
            {
                uint buttons = held | pressed;
                pressed = 0;
                return buttons;
            }

            private static uint ButtonOf(Keys key)
            {
                switch (key)
                {
                    case Keys.Left: return (uint)eGamePadButtons.BTN_LEFT;
                    case Keys.Right: return (uint)eGamePadButtons.BTN_RIGHT;
                    case Keys.Up: return (uint)eGamePadButtons.BTN_UP;
                    case Keys.Down: return (uint)eGamePadButtons.BTN_DOWN;
                    case Keys.Enter: return (uint)eGamePadButtons.BTN_SELECT;
                    case Keys.Escape: return (uint)eGamePadButtons.BTN_ESC;
                    default: return 0;
                }
            }

            // Arrows, Enter and Escape would otherwise go to the form's dialog handling.
            protected override bool IsInputKey(Keys keyData)
            {
                return ButtonOf(keyData) != 0 || base.IsInputKey(keyData);
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                held |= ButtonOf(e.KeyCode);
                pressed |= ButtonOf(e.KeyCode);
                base.OnKeyDown(e);
            }

            protected override void OnKeyUp(KeyEventArgs e)
            {
                held &= ~ButtonOf(e.KeyCode);
                base.OnKeyUp(e);
            }

            // A click gives the window the keys, with or without a window manager.
            protected override void OnMouseDown(MouseEventArgs e)
            {
                Focus();
                base.OnMouseDown(e);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                if (frame != null)
                    e.Graphics.DrawImage(frame, 0, 0, 320, 240);
                base.OnPaint(e);
            }
        }
    }
}
