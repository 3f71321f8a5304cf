/*
 * Settings dialog for the game: a PropertyGrid edits a SettingsProp object that holds its own copy
 * of the values SettingsMgr has when the dialog is created. Cancel closes without touching
 * SettingsMgr. Save & Close copies every SettingsProp value back, saves SettingsMgr and closes.
 * The Category and Description attributes on SettingsProp group the properties in the grid and
 * supply their help text. Its two render intervals are clamped on assignment, so any edit below 34
 * ms is stored as 34.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace G19Uno
{
    public class frmConfig : Form
    {
        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private PropertyGrid pgSettings1;
        private Button btnCancel;
        private Button btnSaveClose;

        /// <summary>
        /// Created together with the form, so the grid starts from SettingsMgr's values at that
        /// moment; edits stay in SP until Save &amp; Close.
        /// </summary>
        SettingsProp SP = new SettingsProp();
        
        public frmConfig()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places a tab holding a property grid that fills it, with the two buttons below. Layout
        /// is suspended while the controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmConfig));
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.pgSettings1 = new PropertyGrid();
            this.btnCancel = new Button();
            this.btnSaveClose = new Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Dock = DockStyle.Top;
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(548, 278);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.pgSettings1);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(540, 252);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "General";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // pgSettings1
            // 
            this.pgSettings1.Dock = DockStyle.Fill;
            this.pgSettings1.Location = new Point(3, 3);
            this.pgSettings1.Name = "pgSettings1";
            this.pgSettings1.Size = new Size(534, 246);
            this.pgSettings1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(7, 284);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSaveClose
            // 
            this.btnSaveClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSaveClose.Location = new Point(453, 285);
            this.btnSaveClose.Name = "btnSaveClose";
            this.btnSaveClose.Size = new Size(89, 23);
            this.btnSaveClose.TabIndex = 2;
            this.btnSaveClose.Text = "&Save &&  Close";
            this.btnSaveClose.UseVisualStyleBackColor = true;
            this.btnSaveClose.Click += new System.EventHandler(this.btnSaveClose_Click);
            // 
            // frmConfig
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(548, 314);
            this.Controls.Add(this.btnSaveClose);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmConfig";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "frmConfig";
            this.Load += new System.EventHandler(this.frmConfig_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Puts the entry assembly's version in the title bar and binds the grid to SP, so the grid
        /// lists SP's public properties for editing.
        /// </summary>
        private void frmConfig_Load(object sender, System.EventArgs e)
        {
            System.Version v = Assembly.GetEntryAssembly().GetName().Version;
            this.Text = string.Format("G19 - Uno - Version: {0}", v);
            pgSettings1.SelectedObject = SP;
        }

        /// <summary>
        /// Discards the edits, since SettingsMgr is never written from SP on this path.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Copies each of SettingsProp's ten values into SettingsMgr and persists them with Save.
        /// The running timers in frmMain took their intervals from SettingsMgr when that form
        /// loaded, and this method does not change them.
        /// </summary>
        private void btnSaveClose_Click(object sender, System.EventArgs e)
        {
            SettingsMgr.Instance.InputTimerIntervalInMS = SP.InputTimerIntervalInMS;
            SettingsMgr.Instance.RegularRenderTimerIntervalInMS = SP.RegularRenderTimerIntervalInMS;
            SettingsMgr.Instance.MovingRenderTimerIntervalInMS = SP.MovingRenderTimerIntervalInMS;
            SettingsMgr.Instance.AutoPlaySkipTurnDrawings = SP.AutoPlaySkipTurnDrawings;
            SettingsMgr.Instance.PlaySoundFX = SP.PlaySoundFX;
            SettingsMgr.Instance.PlayMusic = SP.PlayMusic;
            SettingsMgr.Instance.AllowExchangeCards = SP.AllowExchangeCards;
            SettingsMgr.Instance.AllowExchangeCardsWith2Players = SP.AllowExchangeCardsWith2Players;
            SettingsMgr.Instance.OnlyCycleThroughPlayableCards = SP.OnlyCycleThroughPlayableCards;
            SettingsMgr.Instance.GrayOutUnplayableCards = SP.GrayOutUnplayableCards;
            SettingsMgr.Instance.Save();
            MessageBox.Show("Your new settings have been saved.\nSome changes take affect after this application has been restarted", "Info",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.Close();
        }
    }

    /// <summary>
    /// Editable snapshot for the grid. Each backing field is initialised from SettingsMgr.Instance
    /// when an instance is created, and the setters only store values, apart from the two render
    /// interval clamps.
    /// </summary>
    [DefaultProperty("TimerIntervalInMS")]
    public class SettingsProp
    {


        private bool m_PlaySoundFX = SettingsMgr.Instance.PlaySoundFX;
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Description("Enable/Disable Sound FX")]
        public bool PlaySoundFX
        {
            get
            {
                return this.m_PlaySoundFX;
            }
            set
            {
                this.m_PlaySoundFX = value;
            }
        }
        private bool m_PlayMusic = SettingsMgr.Instance.PlayMusic;
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Description("Enable/Disable Music")]
        public bool PlayMusic
        {
            get
            {
                return this.m_PlayMusic;
            }
            set
            {
                this.m_PlayMusic = value;
            }
        }
        /// <summary>
        /// Copied into SettingsMgr.InputTimerIntervalInMS, which frmMain reads at load to set the
        /// interval of the input polling timer.
        /// </summary>
        private int m_InputTimerIntervalInMS = SettingsMgr.Instance.InputTimerIntervalInMS;
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Description("The input response time (in ms).")]
        public int InputTimerIntervalInMS
        {
            get
            {
                return this.m_InputTimerIntervalInMS;
            }
            set
            {
                this.m_InputTimerIntervalInMS = value;
            }
        }

        private bool m_AutoPlaySkipTurnDrawings = SettingsMgr.Instance.AutoPlaySkipTurnDrawings;
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Description("When set to true the game will automatically play any cards that you auto-draw on skip-turn that are not any type of wild card.")]
        public bool AutoPlaySkipTurnDrawings
        {
            get
            {
                return this.m_AutoPlaySkipTurnDrawings;
            }
            set
            {
                this.m_AutoPlaySkipTurnDrawings = value;
            }
        }
        /// <summary>
        /// Clamps the value to at least 34 ms: 20 is stored as 34, while 50 stays 50. At 34 ms, the
        /// FPS readout in frmMain.Render shows 1000 / 34 = 29.
        /// </summary>
        private int m_RegularRenderTimerIntervalInMS = SettingsMgr.Instance.RegularRenderTimerIntervalInMS;
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Description("The LCD's refresh interval (in ms).")]
        public int RegularRenderTimerIntervalInMS
        {
            get
            {
                return this.m_RegularRenderTimerIntervalInMS;
            }
            set
            {
                if (value >= 34)
                {
                    this.m_RegularRenderTimerIntervalInMS = value;
                    return;
                }
                this.m_RegularRenderTimerIntervalInMS = 34;
            }
        }

        /// <summary>
        /// Uses the same 34 ms floor as the regular interval, with the same clamping on assignment.
        /// </summary>
        private int m_MovingRenderTimerIntervalInMS = SettingsMgr.Instance.MovingRenderTimerIntervalInMS;
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.Description("The LCD's normal refresh interval (in ms) when moving cards.")]
        public int MovingRenderTimerIntervalInMS
        {
            get
            {
                return this.m_MovingRenderTimerIntervalInMS;
            }
            set
            {
                if (value >= 34)
                {
                    this.m_MovingRenderTimerIntervalInMS = value;
                    return;
                }
                this.m_MovingRenderTimerIntervalInMS = 34;
            }
        }

        private bool m_OnlyCycleThroughPlayableCards = SettingsMgr.Instance.OnlyCycleThroughPlayableCards;
        [System.ComponentModel.Category("GUI")]
        [System.ComponentModel.Description("Determines whether to skip unplayable cards while navigating through them")]
        public bool OnlyCycleThroughPlayableCards
        {
            get
            {
                return this.m_OnlyCycleThroughPlayableCards;
            }
            set
            {
                this.m_OnlyCycleThroughPlayableCards = value;
            }
        }

        /// <summary>
        /// Once saved, this is the setting that Card.RenderInHand checks before drawing the gray
        /// overlay on unplayable cards.
        /// </summary>
        private bool m_GrayOutUnplayableCards = SettingsMgr.Instance.GrayOutUnplayableCards;
        [System.ComponentModel.Category("GUI")]
        [System.ComponentModel.Description("When enabled the cards in the players hand that can not be played will be grayed out.")]
        public bool GrayOutUnplayableCards
        {
            get
            {
                return this.m_GrayOutUnplayableCards;
            }
            set
            {
                this.m_GrayOutUnplayableCards = value;
            }
        }


        private bool m_AllowExchangeCards = SettingsMgr.Instance.AllowExchangeCards;
        [System.ComponentModel.Category("Rules")]
        [System.ComponentModel.Description("Determines if deck-exchanging-cards are included into the game.")]
        public bool AllowExchangeCards
        {
            get
            {
                return this.m_AllowExchangeCards;
            }
            set
            {
                this.m_AllowExchangeCards = value;
            }
        }
        private bool m_AllowExchangeCardsWith2Players = SettingsMgr.Instance.AllowExchangeCardsWith2Players;
        [System.ComponentModel.Category("Rules")]
        [System.ComponentModel.Description("Determines if deck-exchanging-cards are included into the game when playing with 2 players (1 AI + 1 Human).")]
        public bool AllowExchangeCardsWith2Players
        {
            get
            {
                return this.m_AllowExchangeCardsWith2Players;
            }
            set
            {
                this.m_AllowExchangeCardsWith2Players = value;
            }
        }


    }
}
