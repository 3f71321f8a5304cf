/*
 * Checks the rules the jobs rest on by setting up a position with StartGame and then reading a
 * card's CanBePlayed, or the card the AI sets moving after one Frame. Make builds a card from a
 * short name, so each case in InlineData reads as the face-up card and the card tried.
 */
using System.Drawing;
using System.Linq;
using Xunit;
using B = G19Uno.eGamePadButtons;

namespace G19Uno.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: which card can be played, and what the AI chooses.
    /// </summary>
    public class RuleTests : Game
    {
        private static Card Make(string name)
        {
            // The letter's position in "NRGBY" is cast straight to eCardColor, so the string's
            // order has to follow the enum's values.
            eCardColor color = (eCardColor)"NRGBY".IndexOf(name[0]);
            switch (name.Substring(1))
            {
                case "Skip": return Card.CreateSkipTurn(color);
                case "Reverse": return Card.CreateReverse(color);
                case "Wild": return Card.CreateWild();
                // Any other suffix is parsed as a number, so an unknown name throws
                // FormatException.
                default: return new Card(color, int.Parse(name.Substring(1)));
            }
        }

        /// <summary>
        /// A wild whose colour is already chosen, to lie face-up.
        /// </summary>
        private static Card Wild(eCardColor chosen)
        {
            Card wild = Card.CreateWild();
            wild.ChoseWildColor(chosen);
            return wild;
        }

        [Theory]
        [InlineData("R5", "R7", true)]
        [InlineData("R5", "B5", true)]
        [InlineData("R5", "B7", false)]
        [InlineData("RSkip", "BSkip", true)]
        [InlineData("RSkip", "BReverse", false)]
        [InlineData("R5", "NWild", true)]
        public void CardCanBePlayed_OnAMatchingColourNumberOrKind_OrAsAWild(string flipped, string card, bool playable)
        {
            Card c = Make(card);
            // The green 1 keeps the tried card from being the last one, which the finishing rule
            // treats apart.
            StartGame(1, 1, Make(flipped), c, new Card(eCardColor.Green, 1));

            Assert.Equal(playable, c.CanBePlayed);
        }

        [Theory]
        [InlineData(eCardColor.Blue, true)]
        [InlineData(eCardColor.Red, false)]
        public void OnAWild_TheChosenColourCounts(eCardColor chosen, bool playable)
        {
            Card blue3 = new Card(eCardColor.Blue, 3);
            // Only the chosen colour counts, not the wild itself.
            StartGame(1, 1, Wild(chosen), blue3, new Card(eCardColor.Green, 1));

            Assert.Equal(playable, blue3.CanBePlayed);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WildOnAWild_OnlyWhenStackingIsAllowed(bool allowed)
        {
            SettingsMgr.Instance.AllowWildCardStacking = allowed;
            Card wild = Card.CreateWild();
            // A second card keeps the finishing rule out of this case.
            StartGame(1, 1, Wild(eCardColor.Blue), wild, new Card(eCardColor.Green, 1));

            Assert.Equal(allowed, wild.CanBePlayed);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LastCardWild_OnlyWhenFinishingWithAWildIsAllowed(bool allowed)
        {
            SettingsMgr.Instance.AllowFinishWithWildCard = allowed;
            Card wild = Card.CreateWild();
            // The wild is the only card, so playing it would finish the game.
            StartGame(1, 1, new Card(eCardColor.Red, 5), wild);

            Assert.Equal(allowed, wild.CanBePlayed);
        }

        [Theory]
        [InlineData(2, "DrawTwo")]
        [InlineData(7, "Number")]
        public void NormalAI_AttacksANextPlayerCloseToWinning(int nextPlayersCards, string played)
        {
            Card red7 = new Card(eCardColor.Red, 7), drawTwo = Card.CreateDrawTwo(eCardColor.Red);
            // All three AI cards match the red 5; only the human's card count, next to move,
            // decides which one goes.
            StartGame(1, 0, new Card(eCardColor.Red, 5), red7, Card.CreateSkipTurn(eCardColor.Red), drawTwo);
            Give(Human, Enumerable.Range(1, nextPlayersCards).Select(n => new Card(eCardColor.Green, n % 10)).ToArray());

            // One Frame is enough for the AI to choose; MovingCard is the card on its way.
            Frame().Dispose();

            Assert.Same(played == "DrawTwo" ? drawTwo : red7, Level.MovingCard);
        }

        [Theory]
        [InlineData(eAIDifficulty.Easy)]
        [InlineData(eAIDifficulty.Normal)]
        public void AIWild_TakesTheColourItHoldsMost(eAIDifficulty difficulty)
        {
            SettingsMgr.Instance.AIDifficulty = difficulty;
            Card wild4 = Card.CreateWild4();
            // Beside the wild four, the AI holds two blue cards and one green, so blue has the
            // most.
            StartGame(1, 0, new Card(eCardColor.Yellow, 9), wild4, new Card(eCardColor.Blue, 1), new Card(eCardColor.Blue, 2), new Card(eCardColor.Green, 3));

            Frame().Dispose();
            Land();

            Assert.Same(wild4, Level.FlippedCard);
            Assert.Equal(eCardColor.Blue, wild4.CardColor);
            // The human draws four: seven plus four makes 11.
            Assert.Equal(11, Human.Cards.Count);
            Assert.Same(Human, Level.ActivePlayer);
        }

        [Fact]
        public void MainMenu_ShowsItsBackground_AndItsChoiceWrapsAroundWithUpAndDown()
        {
            BaseMenu menu = Engine.ActiveMenu;
            using (Bitmap lcd = Frame())
                Assert.Equal(Color.FromArgb(0, 0, 0x60), lcd.GetPixel(300, 5));

            Press(B.BTN_UP);
            // UP from index 0 wraps to 3 and DOWN from 3 wraps to 0, so the menu has four choices.
            Assert.Equal(3, menu.SelChoiceIdx);
            Press(B.BTN_DOWN);
            Assert.Equal(0, menu.SelChoiceIdx);
        }
    }
}
