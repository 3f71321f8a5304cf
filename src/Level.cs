using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;


namespace G19Uno
{
    /// <summary>
    /// Holds one game's state. All_Players lists the AI players first and the human last, so the
    /// index arithmetic and the hand rotation below depend on that order.
    /// </summary>
    public class Level
    {
        #region Static Fields

        // The instance of this object (Only allow one instance)
        public static Level Instance;
        // Background for this level
        private Image GameBG;
        // The flipped Card
        public Card FlippedCard;

        // The textures depicting the rotating direction
        private static readonly Image CWTexture = Utils.TextureFromDisk("Misc/CW.png");
        private static readonly Image CCWTexture = Utils.TextureFromDisk("Misc/CCW.png");
        // Location at which to render the FlippedCard
        public static readonly Point FlippedCardLocation = new Point(140, 77);
        // Destination rect for rendering the direction texture
        private static Rectangle TurnDirectionDestRect = new Rectangle(275, 90, 32, 32);
        // Victory and Defeat Background
        private static readonly Image VictoryBG = Utils.TextureFromDisk("Backgrounds/Victory.png");
        private static readonly Image DefeatBG = Utils.TextureFromDisk("Backgrounds/Defeat.png");

        #endregion

        #region Public Fields

        // Player can access some helper functions of the Skip Turn
        public SkipTurnHelper SkipTurnHelper = new SkipTurnHelper();
        // List of all players
        public List<Player> AI_Players = new List<Player>();
        public List<Player> All_Players = new List<Player>();
        public Player Human_Player;
        // Card Stack
        public CardStack CardStack = new CardStack();
        // Whether the game is in progress
        public bool GameIsInProgress = false;
        // Detect whether the game has been finished
        public bool GameHasEnded = false;
        // Track wether player won
        private bool PlayerWon = false;
        // Current game mode
        private eMode Mode;
        // The current "rotating" direction of the cards
        private eRotatingDirection RotatingDirection = eRotatingDirection.CW;
        // Image that depicts the current rotating direction Clockwise/Counterclockwise
        private Image TurnDirectionTexture = CWTexture;

        public int ActivePlayerIdx
        {
            get
            {
                return m_ActivePlayerIdx;
            }
            // Wraps by one step only: anything at or past Count becomes 0 and anything below 0
            // becomes Count - 1. Larger jumps must be applied one step at a time. All_Players must
            // not be empty, because ActivePlayer reads from it straight after.
            set
            {
                if (value >= All_Players.Count)
                    m_ActivePlayerIdx = 0;
                else if (value < 0)
                    m_ActivePlayerIdx = All_Players.Count - 1;
                else
                    m_ActivePlayerIdx = value;

                // Every assignment refreshes the new active player's card status and sets Mode
                // from who is now active.
                ActivePlayer.SetAllCardsPlayStatus();

                if (ActivePlayer == Human_Player)
                    Mode = eMode.Humans_Turn;
                else
                    Mode = eMode.AIs_Turn;
            }
        }

        /// <summary>
        /// Only valid once NewGame has filled All_Players.
        /// </summary>
        public Player ActivePlayer { get { return All_Players[ActivePlayerIdx]; } }

        // Next player based on rotating direction
        public Player NextPlayer { get { return GetPlayerByIdx(ActivePlayerIdx + (int)RotatingDirection); } }
        // Prev player based on rotating direction
        public Player PreviousPlayer { get { return GetPlayerByIdx(ActivePlayerIdx - (int)RotatingDirection); } }

        // Details about the currently moving card
        public Card MovingCard
        {
            get
            {
                return m_MovingCard;
            }
            // A non-null card switches to the faster moving interval. Only clearing a card that
            // was actually set restores the regular interval, so setting null twice leaves the
            // timer unchanged.
            set
            {
                if ((value == null) && (m_MovingCard != null))
                    frmMain.RenderTimer.Interval = SettingsMgr.Instance.RegularRenderTimerIntervalInMS;
                else if (value != null)
                    frmMain.RenderTimer.Interval = SettingsMgr.Instance.MovingRenderTimerIntervalInMS;

                m_MovingCard = value;
            }
        }

        #endregion

        #region Private Fields

        // The currently active player index from the All_Players 
        private int m_ActivePlayerIdx;

        // Details about the currently moving card
        private Card m_MovingCard = null;

        #endregion

        #region Private Functions

        // Gets the Player by index
        private Player GetPlayerByIdx(int playerIdx)
        {
            // Wraps just one position past either end. This assumes the direction's integer value
            // moves the index by at most one.
            if (playerIdx < 0)
                playerIdx = All_Players.Count - 1;
            else if (playerIdx >= All_Players.Count)
                playerIdx = 0;

            return All_Players[playerIdx];
        }

        #endregion

        #region Public Functions

        // Rotate the cards of all players based on the rotating direction
        public void RotateCards()
        {
            // Hands are copied first because GiveNewDeck replaces a player's cards before the next
            // player reads them. Clockwise, each player takes the previous player's hand. With 3
            // players: 0 gets 2's, 1 gets 0's, 2 gets 1's. Counterclockwise, each takes the next
            // player's hand and the last takes player 0's.
            List<List<Card>> tempCards = new List<List<Card>>(All_Players.Count);

            // First copy all cards
            for (int idx = 0; idx < All_Players.Count; idx++)
                tempCards.Add(new List<Card>(All_Players[idx].Cards));

            // Now distribute them
            if (RotatingDirection == eRotatingDirection.CW)
            {
                for (int idx = 0; idx < All_Players.Count; idx++)
                {
                    if (idx == 0)
                        All_Players[idx].GiveNewDeck(tempCards[All_Players.Count - 1]);
                    else
                        All_Players[idx].GiveNewDeck(tempCards[idx - 1]);
                }
            }
            else
            {
                for (int idx = All_Players.Count - 1; idx >= 0; idx--)
                {
                    if (idx == All_Players.Count - 1)
                        All_Players[idx].GiveNewDeck(tempCards[0]);
                    else
                        All_Players[idx].GiveNewDeck(tempCards[idx + 1]);
                }
            }
        }

        // Reverses game flow
        public void ReverseDirection()
        {
            // The texture is switched together with the direction so the on-screen indicator
            // matches the actual flow.
            if (RotatingDirection == eRotatingDirection.CW)
            {
                RotatingDirection = eRotatingDirection.CCW;
                TurnDirectionTexture = CCWTexture;
            }
            else
            {
                RotatingDirection = eRotatingDirection.CW;
                TurnDirectionTexture = CWTexture;
            }
        }

        // Continues to next Players turn
        public void NextTurn()
        {
            NextTurn(false);
        }

        /// <summary>
        /// A skip moves two single steps, so the setter's one-step wrap stays correct. For example,
        /// with 4 players and the active index at 3, the first step wraps to 0 and the second gives
        /// 1.
        /// </summary>
        public void NextTurn(bool skipTurn)
        {
            ActivePlayerIdx += (int)RotatingDirection;

            if (skipTurn)
                ActivePlayerIdx += (int)RotatingDirection;

            // The drawn and played flags are cleared only for the player whose turn now starts.
            ActivePlayer.HasDrawnACardThisTurn = ActivePlayer.HasPlayedACardThisTurn = false;

            // The setter has already refreshed the active player's status. When an AI is active,
            // the human's cards are refreshed as well, so their status matches the new turn.
            if (ActivePlayer == Human_Player)
                Human_Player.SortCards();
            else
                Human_Player.SetAllCardsPlayStatus();
        }

        // Restarts the game
        public void NewGame(int nrOfAI)
        {
            // Marking the game in progress makes MainMenu offer Resume from now on.
            GameIsInProgress = true;

            // Load Backgrounds
            if (!string.IsNullOrEmpty(SettingsMgr.Instance.GameBG))
                GameBG = Utils.TextureFromDisk(string.Format("Backgrounds/{0}", SettingsMgr.Instance.GameBG));
            else
                GameBG = null;

            // Reset all variables
            GameHasEnded = false;
            // Each new game starts clockwise, with the indicator texture matching.
            RotatingDirection = eRotatingDirection.CW;
            TurnDirectionTexture = CWTexture;
            All_Players.Clear();
            AI_Players.Clear();

            // Create AI
            for (int idx = 0; idx < nrOfAI; idx++)
            {
                AI_Players.Add(new Player(idx, nrOfAI));
                All_Players.Add(AI_Players.Peek());
            }

            // Create Human
            Human_Player = new Player();
            // The human is added last, so its index is All_Players.Count - 1. A starting index
            // past the last player wraps to 0 through the setter.
            All_Players.Add(Human_Player);

            // Find a first user
            ActivePlayerIdx = Utils.RandomNr(0, 3);

            // Reset move
            MovingCard = null;

            // Reset cards
            this.CardStack.Renew();
            this.CardStack.DealCards();
            // The last game's face-up card is not part of the renewed deck.
            FlippedCard = null;

            // Flip a card (Not a Wild though)
            do
            {
                // Put a rejected wild back under the stack
                if (FlippedCard != null)
                    this.CardStack.AddToBottom(FlippedCard);

                // And flip it
                // The loop repeats until the face-up card is not a wild. Each rejected card goes
                // back to the bottom of the stack before the next draw.
                FlippedCard = this.CardStack.GetCard();
                FlippedCard.SetLocation(FlippedCardLocation);
            }
            // No Wilds
            while (FlippedCard.IsAnyWild);

            // Sort cards
            Human_Player.SortCards();
            // Runs after the flipped card is settled and the hands are dealt, for every player: the
            // active one was refreshed before it held any card.
            All_Players.ForEach(p => p.SetAllCardsPlayStatus());
        }

        // End the game
        public void Endgame(bool playerWon)
        {
            // Clearing GameIsInProgress removes Resume from the next MainMenu. The GameFinished
            // mode makes Update idle.
            GameHasEnded = true;
            Mode = eMode.GameFinished;
            PlayerWon = playerWon;
            GameIsInProgress = false;

            if (PlayerWon)
                AudioMgr.Instance.PlayFX("victory");
            else
                AudioMgr.Instance.PlayFX("defeat");
        }

        // Switch to a game mode
        public void SwitchMode(eMode newMode)
        {
            Mode = newMode;
        }

        // Game Update
        public void Update()
        {
            // While a card is moving, only the animation advances and no turn logic runs.
            if (GameHasEnded)
                return;

            // Animate a card if until card has reached its destination
            if (MovingCard != null)
                MovingCard.Move();
            else
            {
                switch (Mode)
                {
                    // Handled by UI Event
                    case eMode.Humans_Turn:
                        break;
                    case eMode.AIs_Turn:
                        ActivePlayer.MakeAIMove();
                        break;
                    case eMode.GameFinished:
                        // Do nothing when the game has been finished
                        break;
                    // Any mode not listed is treated as an error.
                    default:
                        throw new Exception();
                }
            }
        }

        public void AddFlippedCard(Card card)
        {
            // The previous face-up card goes to the bottom of the stack, then the given card
            // becomes the face-up one.
            Level.Instance.CardStack.AddToBottom(FlippedCard);
            Level.Instance.FlippedCard = card;
        }

        public void HandleInput(ref uint buttons)
        {
            // Once the game has ended, the human's input is ignored. Only ESC or Select is acted
            // on, and either one opens a new main menu.
            if (GameHasEnded)
            {
                // When the game is over go back on ESC or Select
                if (((buttons & (uint)eGamePadButtons.BTN_ESC) == (uint)eGamePadButtons.BTN_ESC) ||
                    ((buttons & (uint)eGamePadButtons.BTN_SELECT) == (uint)eGamePadButtons.BTN_SELECT))
                    Engine.ActiveMenu = new MainMenu();

                return;
            }

            Human_Player.HandleInput(buttons);
        }

        /// <summary>
        /// Draw order sets the layering: background, indicator, stack, cards, moving card, skip
        /// text, then the colour selector on top.
        /// </summary>
        public void Render(ref Graphics g)
        {
            if (!GameHasEnded)
            {
                // Render Background and Texture if applicable
                if (GameBG != null)
                    g.DrawImage(GameBG, Utils.LCDRect);

                // Render rotating direction
                g.DrawImage(TurnDirectionTexture, TurnDirectionDestRect);

                // Render remaining cards and flipped card
                this.CardStack.Render(ref g);
                FlippedCard.Render(ref g);

                // Render cards for all players
                Human_Player.RenderCards(ref g);
                foreach (Player ai in AI_Players)
                    ai.RenderCards(ref g);

                // Render currently moving card
                if (MovingCard != null)
                    MovingCard.RenderMovement(ref g);

                // Render info about skip turn
                SkipTurnHelper.Render(ref g);

                // When the Player is allowed to select color, draw the selector
                if (Human_Player.IsSelectingColorForThisCard != null)
                    WildColorSelector.Instance.Render(ref g);
            }
            else
            {
                // Draw victory or defeat BG
                if (PlayerWon)
                    g.DrawImage(VictoryBG, Utils.LCDRect);
                else
                    g.DrawImage(DefeatBG, Utils.LCDRect);
            }
        }
        #endregion
    }
}
