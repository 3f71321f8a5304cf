/*
 * Builds the options screen from the current settings, with one MenuChoice per setting plus a
 * return entry. The chosen values are written back only when return is chosen. This class reacts
 * to a chosen item through the SelectChoice event, and to ESC in HandleInput.
 */
using System.Drawing;

namespace G19Uno
{
    public class OptionsMenu : BaseMenu
    {
        public OptionsMenu()
        {
            ChoiceFont = new Font("Arial", 12, FontStyle.Regular);

            // Yes sits at index 0, so true maps to 0 and false maps to 1.
            int wildCard = 0;
            if (!SettingsMgr.Instance.AllowWildCardStacking) wildCard = 1;
            AddChoice("allowStackingWildCards", "Allow stacking of wildcards:", wildCard, new object[] { "Yes", "No"});

            wildCard = 0;
            if (!SettingsMgr.Instance.AllowFinishWithWildCard) wildCard = 1;
            AddChoice("allowFinishWithWildCard", "Allow wildcard finish:", wildCard, new object[] { "Yes", "No" });

            // The enum's integer value is used as the index into Easy and Normal, so it must equal
            // that value's position in the list.
            AddChoice("aiDiff", "AI difficulty:", (int)SettingsMgr.Instance.AIDifficulty, new object[] { eAIDifficulty.Easy, eAIDifficulty.Normal });
            // Stored counts are matched by their text, so a saved value outside the list, such as
            // 8 starting cards, makes the constructor throw.
            AddChoice("aiCount", "# of AI:", SettingsMgr.Instance.AICount.ToString(), new object[] { 1, 2, 3, 4, 5 });
            AddChoice("amountOfStartingCards", "# of starting cards:", SettingsMgr.Instance.AmountOfStartCards.ToString(), new object[] { 5, 7, 9, 11 });
            AddChoice("return", "<< Return to main menu");

            SelectChoice += new OnSelectChoice(OptionsMenu_SelectChoice);
        }

        ~OptionsMenu()
        {
            SelectChoice -= OptionsMenu_SelectChoice;
        }

        /// <summary>
        /// Reads each choice by name, so the names here must match those given to AddChoice.
        /// SettingsMgr.Save then writes the values to disk.
        /// </summary>
        void Save()
        {
            // SelectedValue is the boxed enum added in the constructor, so the cast unboxes it
            // directly.
            SettingsMgr.Instance.AIDifficulty = (eAIDifficulty)ChoiceByName("aiDiff").SelectedValue;
            SettingsMgr.Instance.AllowFinishWithWildCard = ChoiceByName("allowFinishWithWildCard").SelectedStrValue == "Yes";
            SettingsMgr.Instance.AllowWildCardStacking = ChoiceByName("allowStackingWildCards").SelectedStrValue == "Yes";
            SettingsMgr.Instance.AmountOfStartCards = ChoiceByName("amountOfStartingCards").SelectedIntValue;
            SettingsMgr.Instance.AICount = ChoiceByName("aiCount").SelectedIntValue;
            SettingsMgr.Instance.Save();
        }
        
        /// <summary>
        /// Only the return entry acts here; any other name falls through with no effect.
        /// </summary>
        void OptionsMenu_SelectChoice(MenuChoice choice)
        {
            switch (choice.Name)
            {
                case "return":
                    Save();
                    Engine.ActiveMenu = new MainMenu();
                    break;
            }
        }

        public override void HandleInput(uint buttons)
        {
            base.HandleInput(buttons);

            // ESC leaves to the main menu without calling Save, so changes are discarded. The
            // return choice saves them.
            if ((buttons & (uint)eGamePadButtons.BTN_ESC) == (uint)eGamePadButtons.BTN_ESC)
            {
                Engine.ActiveMenu = new MainMenu();
            }
        }
    }
}
