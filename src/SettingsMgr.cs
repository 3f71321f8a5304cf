/*
 * Keeps the game's settings as public fields with built-in defaults, and saves them to
 * Settings.xml. The shared Instance loads the file when it exists, and otherwise writes the
 * defaults, so a file exists after the first run. Save and Load both swallow every exception, so a
 * failed write or a bad file never reaches the caller. After a failure, Load keeps whatever it had
 * parsed so far.
 */
using System.Xml.Linq;
using System.IO;

namespace G19Uno
{
    public class SettingsMgr
    {
        /// <summary>
        /// Constructed on first use of the type, which reads or creates the settings file at that
        /// point.
        /// </summary>
        public static SettingsMgr Instance = new SettingsMgr();
        /// <summary>
        /// A relative path, so it resolves against the process's current directory.
        /// </summary>
        const string Path = "Settings.xml";
        public bool IsFirstRun = true;

        public bool PlaySoundFX = true;
        public bool PlayMusic   = false;
        public string GameBG = "BlueBubbles.png";
        public bool ShowTargetFPS = false;
        public int InputTimerIntervalInMS = 60;
        public int RegularRenderTimerIntervalInMS = 60;
        public int MovingRenderTimerIntervalInMS = 35;
        public bool AutoPlaySkipTurnDrawings = true;
        public bool OnlyCycleThroughPlayableCards = true;
        public bool GrayOutUnplayableCards = true;
        public bool AllowWildCardStacking = false;
        public bool AllowFinishWithWildCard = true;
        public bool AllowExchangeCards = true;
        public bool AllowExchangeCardsWith2Players = false;

        public int AmountOfStartCards = 7;
        public eAIDifficulty AIDifficulty = eAIDifficulty.Normal;
        public int AICount = 3;

        public SettingsMgr()
        {
            if (File.Exists(Path))
                Load();
            else
                Save();
        }

        /// <summary>
        /// Writes root/Settings with one child element per field. Some booleans go through
        /// ToString, giving True or False, and others through XElement's own conversion, giving
        /// true or false; bool.Parse in Load accepts both. AIDifficulty is stored as its integer
        /// value.
        /// </summary>
        public void Save()
        {
            try
            {
                XDocument doc = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), new XElement("root"));
                XElement root = new XElement("Settings");
                doc.Root.Add(root);
                root.Add(new XElement("InputTimerIntervalInMS", InputTimerIntervalInMS));
                root.Add(new XElement("RegularRenderTimerIntervalInMS", RegularRenderTimerIntervalInMS));
                root.Add(new XElement("MovingRenderTimerIntervalInMS", MovingRenderTimerIntervalInMS));
                root.Add(new XElement("IsFirstRun", IsFirstRun.ToString()));
                root.Add(new XElement("PlaySoundFX", PlaySoundFX.ToString()));
                root.Add(new XElement("GameBG", GameBG));
                root.Add(new XElement("ShowTargetFPS", ShowTargetFPS.ToString()));
                root.Add(new XElement("AllowWildCardStacking", AllowWildCardStacking.ToString()));
                root.Add(new XElement("AllowFinishWithWildCard", AllowFinishWithWildCard.ToString()));
                root.Add(new XElement("AmountOfStartCards", AmountOfStartCards.ToString()));
                root.Add(new XElement("AIDifficulty", (int)AIDifficulty));
                root.Add(new XElement("AICount", AICount));
                root.Add(new XElement("AutoPlaySkipTurnDrawings", AutoPlaySkipTurnDrawings));
                root.Add(new XElement("AllowExchangeCards", AllowExchangeCards));
                root.Add(new XElement("AllowExchangeCardsWith2Players", AllowExchangeCardsWith2Players));
                root.Add(new XElement("PlayMusic", PlayMusic));
                root.Add(new XElement("OnlyCycleThroughPlayableCards", OnlyCycleThroughPlayableCards));
                root.Add(new XElement("GrayOutUnplayableCards", GrayOutUnplayableCards));

                doc.Save(Path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fields are assigned in order, and a missing element or unparsable value throws into the
        /// empty catch. For example, if AICount is absent, every field through AIDifficulty takes
        /// the file's value, while AICount and all later fields keep what they held before.
        /// </summary>
        public void Load()
        {
            try
            {
                XDocument doc = XDocument.Load(Path);
                // Values are not range-checked here. An AICount or AmountOfStartCards outside the
                // menu's list fails only later, when the options menu tries to match it.
                var query = doc.Root.Element("Settings");

                InputTimerIntervalInMS = int.Parse(query.Element("InputTimerIntervalInMS").Value);
                RegularRenderTimerIntervalInMS = int.Parse(query.Element("RegularRenderTimerIntervalInMS").Value);
                MovingRenderTimerIntervalInMS = int.Parse(query.Element("MovingRenderTimerIntervalInMS").Value);
                IsFirstRun = bool.Parse(query.Element("IsFirstRun").Value);
                PlaySoundFX = bool.Parse(query.Element("PlaySoundFX").Value);
                GameBG = query.Element("GameBG").Value;
                ShowTargetFPS = bool.Parse(query.Element("ShowTargetFPS").Value);
                AllowWildCardStacking = bool.Parse(query.Element("AllowWildCardStacking").Value);
                AllowFinishWithWildCard = bool.Parse(query.Element("AllowFinishWithWildCard").Value);
                AmountOfStartCards = int.Parse(query.Element("AmountOfStartCards").Value);
                // Any integer casts to the enum without a check that it names a defined member.
                AIDifficulty = (eAIDifficulty)(int.Parse(query.Element("AIDifficulty").Value));
                AICount = int.Parse(query.Element("AICount").Value);
                AutoPlaySkipTurnDrawings = bool.Parse(query.Element("AutoPlaySkipTurnDrawings").Value);
                AllowExchangeCards = bool.Parse(query.Element("AllowExchangeCards").Value);
                AllowExchangeCardsWith2Players = bool.Parse(query.Element("AllowExchangeCardsWith2Players").Value);
                PlayMusic = bool.Parse(query.Element("PlayMusic").Value);
                OnlyCycleThroughPlayableCards = bool.Parse(query.Element("OnlyCycleThroughPlayableCards").Value);
                GrayOutUnplayableCards = bool.Parse(query.Element("GrayOutUnplayableCards").Value);
            }
            catch
            {
            }
        }
    }
}
