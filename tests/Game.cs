using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace G19Uno.Tests
{
    /// <summary>
    /// Sets the game up as frmMain_Load does, and passes buttons and frames on as its timers do.
    /// </summary>
    public abstract class Game
    {
        protected Game()
        {
            // The game reads its files relative to the working folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            File.Delete("Settings.xml");
            SettingsMgr.Instance = new SettingsMgr();
            frmMain.RenderTimer = new Timer();
            Level.Instance = new Level();
            AudioMgr.Instance.Dispose();
            AudioMgr.Instance = new AudioMgr();
            AudioMgr.Instance.Init();
            WildColorSelector.Instance.SelectedColorIdx = 0;
            ShowMainMenu();
        }

        // Mono runs Engine's type initializer, which builds a MainMenu from Level.Instance, when it
        // compiles a method that reads Engine: not here in the constructor, before Level is set.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowMainMenu()
        {
            Engine.ActiveMenu = new MainMenu();
        }

        protected static Level Level { get { return Level.Instance; } }

        /// <summary>
        /// What timInput_Tick does with a button press.
        /// </summary>
        protected static void Press(params eGamePadButtons[] buttons)
        {
            foreach (eGamePadButtons button in buttons)
            {
                uint bits = (uint)button;
                if (Engine.ActiveMenu == null)
                    Level.Instance.HandleInput(ref bits);
                else
                    Engine.ActiveMenu.HandleInput(bits);
            }
        }

        /// <summary>
        /// What frmMain.Render does on a tick; returns the LCD's picture.
        /// </summary>
        protected static Bitmap Frame()
        {
            if (Engine.ActiveMenu == null)
                Level.Instance.Update();
            Bitmap lcd = new Bitmap(320, 240);
            Graphics g = Graphics.FromImage(lcd);
            if (Engine.ActiveMenu == null)
                Level.Instance.Render(ref g);
            else
                Engine.ActiveMenu.Render(ref g);
            g.Dispose();
            return lcd;
        }

        /// <summary>
        /// Renders frames until the moving card has landed, or has ended the game.
        /// </summary>
        protected static void Land()
        {
            for (int i = 0; Level.Instance.MovingCard != null && !Level.Instance.GameHasEnded; i++)
            {
                Assert.True(i < 200, "the card never lands");
                Frame().Dispose();
            }
        }

        /// <summary>
        /// A game started from the main menu, then a chosen turn, face-up card and hand.
        /// </summary>
        protected static void StartGame(int aiCount, int activeIdx, Card flipped, params Card[] hand)
        {
            SettingsMgr.Instance.AICount = aiCount;
            Press(eGamePadButtons.BTN_SELECT);
            Level.FlippedCard = flipped;
            Level.ActivePlayerIdx = activeIdx;
            Give(Level.ActivePlayer, hand);
        }

        protected static void Give(Player player, params Card[] hand)
        {
            player.Cards = new List<Card>(hand);
            player.SortCards();
            player.SetAllCardsPlayStatus();
        }

        // The draw pile's cards; nothing public exposes them.
        protected static List<Card> Stack
        {
            get
            {
                return (List<Card>)typeof(CardStack).GetField("Cards",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Level.Instance.CardStack);
            }
        }

        protected static void OnTopOfTheStack(Card card)
        {
            Stack.Add(card);
        }

        protected static Player Human { get { return Level.Instance.Human_Player; } }

        /// <summary>
        /// Moves the hand's selection onto the card and plays it.
        /// </summary>
        protected static void PlayFromHand(Card card)
        {
            Human.SelCardIdx = Human.Cards.IndexOf(card);
            Press(eGamePadButtons.BTN_SELECT);
        }
    }
}
