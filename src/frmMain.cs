/*
 * Runs the game on a keyboard LCD from a hidden form with a tray icon. Load initialises the LCD
 * library and loads settings. It then opens a 320×240 or a 160×43 display and, when one opens,
 * starts two timers and creates the Level and the audio. On each tick, the render timer updates
 * the Level (unless a menu is open), draws the Level or the active menu into the LCD bitmap and
 * pushes it to the device. The input timer polls the soft buttons and forwards changes to the same
 * target, while the tray menu takes shots, opens frmConfig or exits.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using G19Uno.Properties;
using K = System.Windows.Forms.Keys;
#endregion

namespace G19Uno
{
    public class frmMain : System.Windows.Forms.Form
    {
        #region Variables & constants

        #region LCD

        /// <summary>
        /// Frame buffer sent to the device; Load also treats it as the marker that setup has
        /// already run.
        /// </summary>
        private Bitmap LCD = null;
        private Timer timInput;

        /// <summary>
        /// Last soft-button mask seen by timInput_Tick; input is forwarded only when a new reading
        /// differs from it.
        /// </summary>
        private uint buttons = 0;
        private int config = 0;
        private DMcLgLCD.cfgCallback configCallback;

        #endregion

        #region Tray Icon
        private NotifyIcon TrayIcon;
        private ContextMenu TrayMenu;
        /// <summary>
        /// Set in the constructor to the most recently created frmMain.
        /// </summary>
        public static frmMain Instance;
        /// <summary>
        /// All three stay -1 until Load opens the device. deviceType then becomes 2 or 1, and that
        /// value selects the bitmap size and the mode passed to LcdUpdateBitmap.
        /// </summary>
        public int connection = -1;
        public int device = -1;
        public int deviceType = -1;
        #endregion

        #region LCD Shots

        /// <summary>
        /// Ends with a slash, so OnLCDShot appends the file name to it directly.
        /// </summary>
        private string LCDShotFolder;

        #endregion

        #region RenderTimer

        /// <summary>
        /// Static handle to timRender, assigned in Load; Render reads its Interval for the FPS
        /// readout.
        /// </summary>
        public static System.Windows.Forms.Timer RenderTimer;
        private System.Windows.Forms.Timer timRender;

        #endregion

        private IContainer components;

        private Font TargetFPSFont = new Font("Arial", 10, FontStyle.Regular);
        #endregion

        #region Methods

        public frmMain()
        {
            this.InitializeComponent();
            frmMain.Instance = this;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Mono raises Load a second time when Application.Run shows the form that the first
            // Load hid: the form stays hidden, and the LCD is set up only once.
            if (this.LCD != null)
            {
                this.Hide();
                return;
            }
            // All setup below requires LcdInit to return 0; any other result shows the error
            // message and closes the form.
            if (DMcLgLCD.LcdInit() == 0)
            {
                SettingsMgr.Instance.Load();
                #region IsFirstRun
                if (SettingsMgr.Instance.IsFirstRun)
                {
                    SettingsMgr.Instance.IsFirstRun = false;
                    SettingsMgr.Instance.Save();

                }
                #endregion

                #region LCD Shot folder
                this.LCDShotFolder = string.Format("{0}/LCD Shots/", Application.StartupPath);
                if (!Directory.Exists(this.LCDShotFolder))
                {
                    Directory.CreateDirectory(this.LCDShotFolder);
                }
                #endregion

                #region Tray Icon
                // The form stays hidden and out of the taskbar, so the tray icon's menu is how the
                // shot, config and exit actions are reached.
                this.Visible = false;
                this.ShowInTaskbar = false;
                this.Hide();
                this.TrayMenu = new ContextMenu();
                this.TrayMenu.MenuItems.Add("Take LCD &Shot", new EventHandler(this.OnLCDShot));
                this.TrayMenu.MenuItems.Add("&Config", new EventHandler(this.OnConfig));
                this.TrayMenu.MenuItems.Add("-");
                this.TrayMenu.MenuItems.Add("&Exit", new EventHandler(this.OnExit));

                this.TrayIcon = new NotifyIcon();
                this.TrayIcon.Text = "G19 - Uno";
                this.TrayIcon.Icon = new Icon(Application.StartupPath + "/Icon.ico", 32, 32);
                this.TrayIcon.ContextMenu = this.TrayMenu;
                this.TrayIcon.Visible = true;
                #endregion

                // Type 2 is tried first and type 1 only if that fails. deviceType records which
                // one opened and stays -1 if neither did.
                this.connection = DMcLgLCD.LcdConnectEx("Uno", 0, 0);
                if (-1 != this.connection)
                {
                    this.device = DMcLgLCD.LcdOpenByType(this.connection, 2);
                    if (-1 == this.device)
                    {
                        this.device = DMcLgLCD.LcdOpenByType(this.connection, 1);
                        if (-1 != this.device)
                        {
                            this.deviceType = 1;
                        }
                    }
                    else
                    {
                        this.deviceType = 2;
                    }

                    // Each branch clears a bitmap of the device's size to white, sends it to the
                    // device and brings the app to the LCD foreground.
                    if (1 == this.deviceType)
                    {
                        this.LCD = new System.Drawing.Bitmap(160, 43);

                        Graphics q = Graphics.FromImage(this.LCD);
                        q.Clear(Color.White);
                        q.Dispose();

                        DMcLgLCD.LcdUpdateBitmap(this.device, this.LCD.GetHbitmap(), 1);
                        DMcLgLCD.LcdSetAsLCDForegroundApp(this.device, 1);
                    }
                    else
                    {
                        this.LCD = new System.Drawing.Bitmap(320, 240);

                        Graphics q = Graphics.FromImage(this.LCD);
                        q.Clear(Color.White);
                        q.Dispose();

                        DMcLgLCD.LcdUpdateBitmap(this.device, this.LCD.GetHbitmap(), 2);
                        DMcLgLCD.LcdSetAsLCDForegroundApp(this.device, 1);
                    }

                    // The timers, the Level, the menu version string and the audio start only when
                    // a device of either type has opened.
                    if (this.deviceType > 0)
                    {
                        // The library calls the delegate later, so the form holds on to it.
                        this.configCallback = new DMcLgLCD.cfgCallback(this.cfgCallback);
                        DMcLgLCD.LcdSetConfigCallback(this.configCallback);

                        // The timer intervals are read from SettingsMgr only at this point; later
                        // edits made in frmConfig do not reach these timers through this code.
                        this.timInput.Interval = SettingsMgr.Instance.InputTimerIntervalInMS;
                        this.timInput.Enabled = true;

                        this.timRender.Interval = SettingsMgr.Instance.RegularRenderTimerIntervalInMS;
                        this.timRender.Enabled = true;
                        frmMain.RenderTimer = this.timRender;

                        Level.Instance = new Level();
                        MainMenu.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        AudioMgr.Instance.Init();
                        AudioMgr.Instance.PlayMusic("BG01.mp3");
                    }
                }
            }
            else
            {
                MessageBox.Show("Error: The G-keyboard was not detected. The application will not close.", "Hardware not found.",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }


        /// <summary>
        /// Builds one frame. With no active menu, the Level is updated before drawing, so game
        /// state advances only while no menu is shown. The bitmap is cleared to black and then
        /// drawn by either the Level or the menu.
        /// </summary>
        public void Render()
        {
            if (Engine.ActiveMenu == null)
            {
                Level.Instance.Update();
            }
            Graphics g = Graphics.FromImage(this.LCD);
            g.Clear(Color.Black);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            if (Engine.ActiveMenu == null)
            {
                Level.Instance.Render(ref g);
            }
            else
            {
                Engine.ActiveMenu.Render(ref g);
            }

            // Shows the rate implied by the timer interval, not a measured one: 40 ms gives 1000 /
            // 40 = 25, and 200 ms gives 5, padded to "05".
            if (SettingsMgr.Instance.ShowTargetFPS)
            {
                g.DrawString(string.Format("{0:D2}", 1000 / RenderTimer.Interval), this.TargetFPSFont, Brushes.Red, Point.Empty);
            }

            // The HBITMAP stays this form's once sent, so it is freed each frame.
            IntPtr hBitmap = this.LCD.GetHbitmap();
            // The mode value passed matches deviceType, as in Load.
            if (1 == this.deviceType)
            {
                DMcLgLCD.LcdUpdateBitmap(this.device, hBitmap, 1);
            }
            else
            {
                DMcLgLCD.LcdUpdateBitmap(this.device, hBitmap, 2);
            }
            DeleteObject(hBitmap);
            g.Dispose();
        }

        private void timRender_Tick(object sender, EventArgs e)
        {
            this.Render();
        }


        /// <summary>
        /// Saves the bitmap as it was last rendered, named by the local time to the second on a
        /// 12-hour clock with an AM/PM marker.
        /// </summary>
        private void OnLCDShot(object sender, System.EventArgs e)
        {
            if (this.LCD != null)
            {
                this.LCD.Save(string.Format("{0}LCD Shot-{1:yyyy-MM-dd_hh-mm-ss-tt}.png", this.LCDShotFolder, DateTime.Now), ImageFormat.Png);
            }
        }

        /// <summary>
        /// Creates a new dialog each time, so its SettingsProp copy starts from the current
        /// SettingsMgr values; ShowDialog returns only after the dialog closes.
        /// </summary>
        private void OnConfig(object sender, System.EventArgs e)
        {
            frmConfig c = new frmConfig();
            c.ShowDialog();
        }

        private void OnExit(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Tears down the device in the reverse order of setup (close, disconnect, deinit), but
        /// only when Load created the bitmap. The tray icon is disposed if it exists, and the audio
        /// is disposed in every case.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.LCD != null)
            {
                this.LCD.Dispose();
                DMcLgLCD.LcdClose(this.device);
                DMcLgLCD.LcdDisconnect(this.connection);
                DMcLgLCD.LcdDeInit();
            }

            if (TrayIcon != null)
            {
                TrayIcon.Dispose();
            }
            AudioMgr.Instance.Dispose();
        }

        /// <summary>
        /// Frees the GDI bitmap handles that Bitmap.GetHbitmap returns.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public void btnCallback(int deviceType, int dwButtons)
        {
            this.buttons = (uint)dwButtons;
        }

        /// <summary>
        /// Invoked by the LCD library through configCallback, which Load registers; it only records
        /// the value passed.
        /// </summary>
        public void cfgCallback(int cfgConnection)
        {
            this.config = cfgConnection;
        }
        #endregion

        /// <summary>
        /// Polls the buttons instead of waiting for events. Because only changes are forwarded, a
        /// press and its release each cause one call, and a held button causes none in between.
        /// Level receives the mask by reference, so whatever its handler leaves there becomes the
        /// baseline for the next comparison.
        /// </summary>
        private void timInput_Tick(object sender, EventArgs e)
        {
            uint k = DMcLgLCD.LcdReadSoftButtons(this.device);
            if (this.buttons != k)
            {
                this.buttons = k;
                if (Engine.ActiveMenu == null)
                {
                    Level.Instance.HandleInput(ref this.buttons);
                }
                else
                {
                    Engine.ActiveMenu.HandleInput(this.buttons);
                }
            }
            
        }

        /// <summary>
        /// Both timers were created inside the components container in InitializeComponent, so
        /// disposing the container frees them as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the two timers in the components container and wires up their Tick handlers;
        /// their Interval and Enabled are set later in Load. The form starts minimized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            this.timInput = new Timer(this.components);
            this.timRender = new Timer(this.components);
            this.SuspendLayout();
            // 
            // timInput
            // 
            this.timInput.Tick += new EventHandler(this.timInput_Tick);
            // 
            // timRender
            // 
            this.timRender.Tick += new EventHandler(this.timRender_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(292, 273);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.Text = "G19 Uno";
            this.WindowState = FormWindowState.Minimized;
            this.FormClosing += new FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
        }
    }
}
