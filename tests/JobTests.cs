/*
 * Drives the game the way a user would: each test presses soft-button bits through Press, renders
 * ticks with Frame, waits with Land until a flying card settles, and then checks the level, the
 * menus, the settings or the audio streams. StartGame starts from the main menu with SELECT and
 * then overwrites the turn, the face-up card and one hand, so a test knows the position it plays.
 * The Game constructor resets the shared singletons before every test. Some checks read private
 * fields by reflection, so renaming CardCountStr or Credits breaks them.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NAudio.Wave;
using Xunit;
using B = G19Uno.eGamePadButtons;

namespace G19Uno.Tests
{
    /// <summary>
    /// One test a job, from the buttons as a user presses them.
    /// </summary>
    public class JobTests : Game
    {
        [Fact]
        public void NewGame_DealsTheStartingCards_AndEveryHandKnowsWhatItCanPlay()
        {
            // The Game constructor deleted Settings.xml, so defaults apply; the asserts expect
            // four players, that is three AI, with seven cards each.
            Press(B.BTN_SELECT);

            Assert.Null(Engine.ActiveMenu);
            Assert.True(Level.GameIsInProgress);
            Assert.Equal(4, Level.All_Players.Count);
            Assert.All(Level.All_Players, p => Assert.Equal(7, p.Cards.Count));
            // The first face-up card is expected never to be a wild, so every hand has a colour
            // and number to match.
            Assert.False(Level.FlippedCard.IsAnyWild);
            // Whoever starts, an AI among them, reads its cards against the face-up card.
            foreach (Player p in Level.All_Players)
                foreach (Card c in p.Cards)
                {
                    // Recomputing with SetCanPlay must agree with what the deal left, so the deal
                    // has to set CanBePlayed for every hand, not only the starter's.
                    bool dealt = c.CanBePlayed;
                    c.SetCanPlay(p);
                    Assert.Equal(c.CanBePlayed, dealt);
                }
            // Rendering the fresh game must not throw.
            Frame().Dispose();
        }

        [Fact]
        public void SecondNewGame_HoldsAsManyCardsInPlayAsTheFirst()
        {
            Press(B.BTN_SELECT);
            // Cards are counted in the draw pile, all hands and the face-up card; a second game
            // must neither lose nor duplicate any.
            int first = CardsInPlay();

            // ESC opens the menu with resume selected at index 1, so UP moves to index 0, the
            // choice that starts a new game.
            Press(B.BTN_ESC);
            Press(B.BTN_UP);
            Press(B.BTN_SELECT);

            Assert.Equal(first, CardsInPlay());
        }

        private static int CardsInPlay()
        {
            // The + 1 is the single face-up FlippedCard.
            return Stack.Count + Level.Instance.All_Players.Sum(p => p.Cards.Count) + 1;
        }

        [Fact]
        public void HumanPlaysAPlayableCard_ItLandsOnThePile_AndTheTurnPasses()
        {
            Card red7 = new Card(eCardColor.Red, 7);
            // One AI sits at index 0 and the human at 1, who moves first; the red 7 matches the
            // red 5 by colour.
            StartGame(1, 1, new Card(eCardColor.Red, 5), red7, new Card(eCardColor.Blue, 3));

            PlayFromHand(red7);
            // The played card flies to the pile and only becomes FlippedCard once it lands.
            Land();

            Assert.Same(red7, Level.FlippedCard);
            Assert.Single(Human.Cards);
            // With two players the turn can only pass to the one AI.
            Assert.Same(Level.AI_Players[0], Level.ActivePlayer);
        }

        [Fact]
        public void UnplayableCard_StaysInTheHand()
        {
            Card blue3 = new Card(eCardColor.Blue, 3);
            StartGame(1, 1, new Card(eCardColor.Red, 5), blue3, new Card(eCardColor.Green, 1));

            // Blue 3 matches the red 5 in neither colour nor number, so SELECT starts no flight,
            // keeps both cards and keeps the turn.
            PlayFromHand(blue3);

            Assert.Null(Level.MovingCard);
            Assert.Equal(2, Human.Cards.Count);
            Assert.Same(Human, Level.ActivePlayer);
        }

        public static TheoryData<string> Effects = new TheoryData<string> { "drawTwo", "skip", "reverse", "exchange" };

        [Theory]
        [MemberData(nameof(Effects))]
        public void PlayedActionCard_AppliesItsEffect(string effect)
        {
            // Any name other than the first three builds an exchange card.
            Card card = effect == "drawTwo" ? Card.CreateDrawTwo(eCardColor.Red)
                : effect == "skip" ? Card.CreateSkipTurn(eCardColor.Red)
                : effect == "reverse" ? Card.CreateReverse(eCardColor.Red)
                : Card.CreateExchange(eCardColor.Red);
            // Two AI: indices 0 and 1, the human 2; clockwise the human is followed by AI 0.
            StartGame(2, 2, new Card(eCardColor.Red, 5), card, new Card(eCardColor.Blue, 3));
            // Each AI hand is copied with ToList, so the snapshot keeps the hands from before the
            // play for the exchange checks.
            var aiHands = Level.AI_Players.Select(p => p.Cards.ToList()).ToList();

            PlayFromHand(card);
            Land();

            Assert.Same(card, Level.FlippedCard);
            switch (effect)
            {
                case "drawTwo":
                    // AI 0, next after the human, goes from seven cards to nine and is still the
                    // one to move.
                    Assert.Equal(9, Level.AI_Players[0].Cards.Count);
                    Assert.Equal(0, Level.ActivePlayerIdx);
                    break;
                case "skip":
                    // AI 0 keeps its seven cards and is passed over, so the turn reaches AI 1.
                    Assert.Equal(7, Level.AI_Players[0].Cards.Count);
                    Assert.Equal(1, Level.ActivePlayerIdx);
                    break;
                case "reverse":
                    // Reversed, the human at 2 is followed by AI 1, and AI 1 in turn by AI 0.
                    Assert.Equal(1, Level.ActivePlayerIdx);
                    Assert.Same(Level.AI_Players[0], Level.NextPlayer);
                    break;
                // The human's new hand is put in the snapshot's order first, so only which cards
                // it holds is compared; AI 0 gets what the human kept after playing, the blue 3
                // alone.
                default:
                    // Clockwise each player takes the hand of the one before it.
                    Assert.Equal(aiHands[1], Human.Cards.OrderBy(c => aiHands[1].IndexOf(c)));
                    Assert.Equal(new[] { "Blue" }, Level.AI_Players[0].Cards.Select(c => c.CardColor.ToString()));
                    Assert.Equal(aiHands[0], Level.AI_Players[1].Cards);
                    Assert.Equal(0, Level.ActivePlayerIdx);
                    break;
            }
        }

        [Fact]
        public void WildFour_TakesTheColourPickedInTheSelector_ThenTheTurnPasses()
        {
            Card wild4 = Card.CreateWild4();
            StartGame(1, 1, new Card(eCardColor.Red, 5), wild4, new Card(eCardColor.Blue, 3));

            // The wild four lands but leaves the human active, waiting in the colour selector.
            PlayFromHand(wild4);
            Land();
            Assert.Same(wild4, Human.IsSelectingColorForThisCard);
            Assert.Same(Human, Level.ActivePlayer);
            Frame().Dispose();

            // The selector starts at index 0, set by the Game constructor; RIGHT moves one step,
            // which is expected to be yellow.
            Press(B.BTN_RIGHT, B.BTN_SELECT);

            Assert.Equal(eCardColor.Yellow, Level.FlippedCard.CardColor);
            Assert.Null(Human.IsSelectingColorForThisCard);
            // AI 0 draws four: seven plus four makes 11, and only then gets the turn.
            Assert.Equal(11, Level.AI_Players[0].Cards.Count);
            Assert.Same(Level.AI_Players[0], Level.ActivePlayer);
        }

        [Fact]
        public void DrawFromTheStack_ThenSkipTheTurn()
        {
            // The checks after the draw rely on this setting being off.
            SettingsMgr.Instance.AutoPlaySkipTurnDrawings = false;
            StartGame(1, 1, new Card(eCardColor.Red, 5), new Card(eCardColor.Blue, 3));

            // From the hand, UP moves the selection onto the draw pile and SELECT draws one card.
            Press(B.BTN_UP, B.BTN_SELECT);
            Land();
            Assert.Equal(2, Human.Cards.Count);
            Assert.Same(Human, Level.ActivePlayer);

            // One voluntary draw a turn.
            Press(B.BTN_UP, B.BTN_SELECT);
            // A second draw in the same turn starts no card moving.
            Assert.Null(Level.MovingCard);

            // From the pile, the first DOWN returns to the hand and the second reaches the skip
            // choice, which after a draw passes the turn without another card.
            Press(B.BTN_DOWN, B.BTN_DOWN, B.BTN_SELECT);
            Assert.Same(Level.AI_Players[0], Level.ActivePlayer);
            Assert.Equal(2, Human.Cards.Count);
        }

        [Fact]
        public void SkipWithoutDrawing_DrawsOneCard_ThenPasses()
        {
            SettingsMgr.Instance.AutoPlaySkipTurnDrawings = false;
            StartGame(1, 1, new Card(eCardColor.Red, 5), new Card(eCardColor.Blue, 3));

            // One DOWN from the hand reaches skip; skipping without having drawn still draws one
            // card, one becomes two, before passing.
            Press(B.BTN_DOWN, B.BTN_SELECT);
            Land();

            Assert.Equal(2, Human.Cards.Count);
            Assert.Same(Level.AI_Players[0], Level.ActivePlayer);
        }

        [Theory]
        [InlineData(eAIDifficulty.Easy)]
        [InlineData(eAIDifficulty.Normal)]
        public void AITurn_PlaysAPlayableCard_ThenTheHumanIsToMove(eAIDifficulty difficulty)
        {
            SettingsMgr.Instance.AIDifficulty = difficulty;
            Card red7 = new Card(eCardColor.Red, 7);
            // The AI at index 0 moves first, and of its three cards only the red 7 matches the red
            // 5.
            StartGame(1, 0, new Card(eCardColor.Red, 5), new Card(eCardColor.Blue, 2), red7, new Card(eCardColor.Green, 1));

            // With no menu open, Frame runs Level.Update, which lets the AI act; Land then
            // finishes the flight, leaving it two cards.
            Frame().Dispose();
            Land();

            Assert.Same(red7, Level.FlippedCard);
            Assert.Equal(2, Level.AI_Players[0].Cards.Count);
            Assert.Same(Human, Level.ActivePlayer);
        }

        [Theory]
        [InlineData(eAIDifficulty.Easy, true)]
        [InlineData(eAIDifficulty.Normal, false)]
        public void AITurn_WithNothingPlayable_DrawsPlaysWhatItCan_AndPasses(eAIDifficulty difficulty, bool drawsPlayable)
        {
            SettingsMgr.Instance.AIDifficulty = difficulty;
            // The blue 2 cannot go on the red 5, so the AI has to draw.
            StartGame(1, 0, new Card(eCardColor.Red, 5), new Card(eCardColor.Blue, 2));
            // A skip that is drawn into the hand skips nobody.
            Card drawn = drawsPlayable ? new Card(eCardColor.Red, 9) : Card.CreateSkipTurn(eCardColor.Green);
            // The end of the list is the top of the pile, so this is the card the AI draws.
            OnTopOfTheStack(drawn);

            Frame().Dispose();
            Land();

            // The easy AI plays the drawn red 9 and is left with one card; the normal AI keeps the
            // drawn green skip and holds two.
            Assert.Equal(drawsPlayable, Level.FlippedCard == drawn);
            Assert.Equal(drawsPlayable ? 1 : 2, Level.AI_Players[0].Cards.Count);
            // The count shown on the AI's deck.
            Assert.Equal(drawsPlayable ? "1" : "2", typeof(Player).GetField("CardCountStr",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Level.AI_Players[0]));
            Assert.Same(Human, Level.ActivePlayer);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LastCard_EndsTheGame_AndSelectGoesBackToAMenuWithoutResume(bool humanWins)
        {
            Card last = new Card(eCardColor.Red, 7);
            // Each side holds one matching card; when the AI starts, Frame lets it play its last
            // card.
            StartGame(1, humanWins ? 1 : 0, new Card(eCardColor.Red, 5), last);

            if (humanWins)
                PlayFromHand(last);
            Frame().Dispose();
            Land();

            Assert.True(Level.GameHasEnded);
            Assert.False(Level.GameIsInProgress);
            // The pixel at (5, 5) of the end screen is expected dark green after a win and dark
            // red after a loss.
            using (Bitmap lcd = Frame())
                Assert.Equal(humanWins ? Color.FromArgb(0, 0x60, 0) : Color.FromArgb(0x60, 0, 0), lcd.GetPixel(5, 5));

            Press(B.BTN_SELECT);
            MainMenu menu = Assert.IsType<MainMenu>(Engine.ActiveMenu);
            // ChoiceByName answers null when no choice has that name, so an ended game cannot be
            // resumed.
            Assert.Null(menu.ChoiceByName("resume"));
        }

        [Fact]
        public void BackDuringAGame_OpensTheMenuOnResume_WhichReturnsToTheSameGame()
        {
            Card red7 = new Card(eCardColor.Red, 7);
            StartGame(1, 1, new Card(eCardColor.Red, 5), red7, new Card(eCardColor.Blue, 3));
            Card flipped = Level.FlippedCard;

            Press(B.BTN_ESC);
            // The menu opened during a game is a MainMenu with resume at index 1, already
            // selected.
            BaseMenu menu = Assert.IsType<MainMenu>(Engine.ActiveMenu);
            Assert.Equal("resume", menu.ChoiceByName("resume").Name);
            Assert.Equal(1, menu.SelChoiceIdx);
            Frame().Dispose();

            // Resuming closes the menu and keeps the same face-up card and hand, and the game goes
            // on.
            Press(B.BTN_SELECT);
            Assert.Null(Engine.ActiveMenu);
            Assert.Same(flipped, Level.FlippedCard);
            Assert.Equal(2, Human.Cards.Count);
            PlayFromHand(red7);
            Land();
            Assert.Same(red7, Level.FlippedCard);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Options_ReturnSavesTheChosenValues_BackLeavesThemUnsaved(bool viaReturn)
        {
            // Options, then "# of AI" from 3 to 4.
            Press(B.BTN_DOWN, B.BTN_SELECT);
            Assert.IsType<OptionsMenu>(Engine.ActiveMenu);
            Frame().Dispose();
            Press(B.BTN_DOWN, B.BTN_DOWN, B.BTN_DOWN, B.BTN_RIGHT);

            if (viaReturn)
                Press(B.BTN_DOWN, B.BTN_DOWN, B.BTN_SELECT);
            else
                Press(B.BTN_ESC);

            Assert.IsType<MainMenu>(Engine.ActiveMenu);
            // Back also undoes the change held in memory, not only in the file.
            Assert.Equal(viaReturn ? 4 : 3, SettingsMgr.Instance.AICount);
            // A new SettingsMgr loads Settings.xml, so this shows what was written to disk.
            Assert.Equal(viaReturn ? 4 : 3, new SettingsMgr().AICount);
        }

        [Fact]
        public void Credits_ShowOneRowPerElement_AndSelectGoesBack()
        {
            // Two DOWNs from index 0 reach credits at index 2.
            Press(B.BTN_DOWN, B.BTN_DOWN, B.BTN_SELECT);
            CreditsMenu credits = Assert.IsType<CreditsMenu>(Engine.ActiveMenu);

            var rows = (System.Collections.IList)typeof(CreditsMenu).GetField("Credits",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(credits);
            // Each element under the root of Menu/Credits.xml must yield exactly one row.
            Assert.Equal(XDocument.Load("Menu/Credits.xml").Root.Elements().Count(), rows.Count);
            Frame().Dispose();

            // SELECT leaves the credits for the main menu.
            Press(B.BTN_SELECT);
            Assert.IsType<MainMenu>(Engine.ActiveMenu);
        }

        [Fact]
        public void Settings_SaveAndLoadBack()
        {
            SettingsMgr s = SettingsMgr.Instance;
            s.PlayMusic = true;
            s.GameBG = "Victory.png";
            s.AllowWildCardStacking = true;
            s.AmountOfStartCards = 11;
            s.AIDifficulty = eAIDifficulty.Easy;
            s.GrayOutUnplayableCards = false;
            // Each value set here is expected to survive a round trip through Settings.xml.
            s.Save();

            SettingsMgr loaded = new SettingsMgr();

            Assert.True(loaded.PlayMusic);
            Assert.Equal("Victory.png", loaded.GameBG);
            Assert.True(loaded.AllowWildCardStacking);
            Assert.Equal(11, loaded.AmountOfStartCards);
            Assert.Equal(eAIDifficulty.Easy, loaded.AIDifficulty);
            Assert.False(loaded.GrayOutUnplayableCards);
        }

        [Fact]
        public void Music_LoopsFromTheStartPastItsEnd()
        {
            byte[] source = Enumerable.Range(0, 10).Select(i => (byte)i).ToArray();
            // Ten bytes of 8-bit mono, one byte per sample, so a read of 25 must wrap twice.
            var looping = new LoopingWaveStream(new RawSourceWaveStream(new MemoryStream(source), new WaveFormat(8000, 8, 1)));
            byte[] buffer = new byte[25];

            Assert.Equal(25, looping.Read(buffer, 0, 25));
            // Expected: 0 to 9, 0 to 9, then 0 to 4.
            Assert.Equal(source.Concat(source).Concat(source.Take(5)), buffer);

            looping.EnableLooping = false;
            looping.Position = 0;
            // With looping off and position reset, the read stops at the source's end after 10
            // bytes.
            Assert.Equal(10, looping.Read(buffer, 0, 25));
        }

        [Fact]
        public void Music_FromTheMp3File_IsReadThroughTheLoop()
        {
            WaveChannel32 volume;
            // The mp3 is opened through the same path the music uses; the buffer holds one second
            // of the output format.
            var looping = new LoopingWaveStream(AudioMgr.Instance.CreateInputStream("Audio/Music/BG01.mp3", out volume));
            byte[] buffer = new byte[looping.WaveFormat.AverageBytesPerSecond];

            for (int i = 0; i < 3; i++)
                Assert.Equal(buffer.Length, looping.Read(buffer, 0, buffer.Length));
            // Three full seconds are read and the position still stays inside the stream's length.
            Assert.True(looping.Position < looping.Length);
            looping.Close();
        }
    }
}
