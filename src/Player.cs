/*
 * Holds one seat's hand, for either the human or an AI, and draws and plays cards through the
 * shared card stack and turn logic in Level.Instance. The human hand is sorted and laid out in
 * rows at the bottom of the screen. An AI hand is drawn as one face-down card with a count, and
 * CardCountStr has to be refreshed after each AI hand change because rendering reads only that
 * string. HandleInput turns gamepad masks into selection moves, focus changes and plays, and
 * MakeAIMove picks a card by difficulty. Playing a wild card sets IsSelectingColorForThisCard,
 * which switches HandleInput into color-choosing until SELECT confirms a color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace G19Uno
{
    /// <summary>
    /// Human Player or AI.
    /// </summary>
    public class Player
    {
        #region Fields and Properties

        public bool IsAI
        {
            get { return m_IsAI; }
            private set { m_IsAI = value; }
        }
        public PointF AIDeckLocation
        {
            get { return m_AIDeckLocation; }
            // Moving the deck also moves the count label 10 right and 17 down, so the two stay
            // together; a deck at (50, 5) puts the label at (60, 22).
            private set
            {
                m_AIDeckLocation = value;
                AIDeckCntLocation = new PointF(AIDeckLocation.X + 10, AIDeckLocation.Y + 17);
            }
        }
        public int SelCardIdx
        {
            get { return m_SelCardIdx; }
            // Out-of-range values wrap instead of failing, so LEFT and RIGHT cycle endlessly. With
            // 5 cards, -1 becomes 4 and 5 becomes 0. On an empty hand a negative value stores -1
            // and anything else stores 0.
            set
            {
                if (value < 0)
                {
                    m_SelCardIdx = Cards.Count - 1;
                    return;
                }
                if (value >= Cards.Count)
                {
                    m_SelCardIdx = 0;
                    return;
                }
                m_SelCardIdx = value;
            }
        }
        /// <summary>
        /// Indexes Cards directly, so it needs a non-empty hand and an in-range SelCardIdx.
        /// </summary>
        private Card SelCard { get { return Cards[SelCardIdx]; } }

        /// <summary>
        /// Non-null while this player is choosing the color for a wild card it played. HandleInput
        /// then routes all buttons to the color selector.
        /// </summary>
        public Card IsSelectingColorForThisCard;
        public List<Card> Cards = new List<Card>();
        /// <summary>
        /// Together with HasPlayedACardThisTurn, set by DrawCard and PlayCard; HandleInput reads
        /// them to allow a single draw and to decide whether the skip-turn helper should draw.
        /// </summary>
        public bool HasDrawnACardThisTurn;
        public bool HasPlayedACardThisTurn;

        // Used for rendering AI cards
        private static readonly Font AIDeckCntFont = new Font("Arial", 14, FontStyle.Regular);
        /// <summary>
        /// Text drawn over the AI deck; it is only changed where the code assigns it explicitly.
        /// </summary>
        private string CardCountStr = "0";
        private PointF AIDeckCntLocation;
        private PointF m_AIDeckLocation;
        private int m_SelCardIdx = 3;    // The index of the card that is currently selected and ready to be played/discarded
        private bool m_IsAI;

        // Contants used when rendering the cards.
        private const int CardCornerSize = 14;
        private const int CardsPerRow = 7;
        private const int CARD_BOT_OFFSET = 25;

        // Button masks of the display's buttons.
        private const uint LEFT_MASK = (uint)eGamePadButtons.BTN_LEFT;
        private const uint RIGHT_MASK = (uint)eGamePadButtons.BTN_RIGHT;
        private const uint SELECT_MASK = (uint)eGamePadButtons.BTN_SELECT;
        private const uint BACK_MASK = (uint)eGamePadButtons.BTN_ESC;
        private const uint UP_MASK = (uint)eGamePadButtons.BTN_UP;
        private const uint DOWN_MASK = (uint)eGamePadButtons.BTN_DOWN;

        #endregion Fields and Properties

        #region Constructors

        /// <summary>
        /// Creates a new player.
        /// </summary>
        public Player()
        {
            IsAI = false;
        }

        /// <summary>
        /// Creates a new AI player.
        /// </summary>
        /// <param name="aiIdx">index of the AI player in this game, 0 based.</param>
        public Player(int aiIdx, int nrOfAI)
        {
            IsAI = true;
            // The screen width is split into nrOfAI equal slots, and this AI's deck is centered in
            // slot aiIdx. For a width of 300 and 3 AIs, slot 1 spans 100 to 200, so the deck's
            // left edge is 150 minus half a card width, at y = 5.
            float offsetX = Utils.LCDRect.Width / nrOfAI;
            AIDeckLocation = new PointF(offsetX * aiIdx + offsetX / 2 - Card.WIDTH / 2, 5);
        }

        #endregion Constructors

        #region Render

        /// <summary>
        /// Sorts all the cards of this player.
        /// </summary>
        public void SortCards()
        {
            // first sort the cards by color/number:
            Cards = Cards.OrderBy(c => c.CardColor).ThenBy(c => c.Number).ToList();

            // now setup their location:

            if (Cards.Count <= CardsPerRow)  // one row, max. 7 cards
            {
                // Up to 7 cards sit side by side in one row at y = 159, each a full card width
                // apart starting at x = 15.
                for (int i = 0; i < Cards.Count; i++)
                    Cards[i].SetLocation(new Point(15 + i * Card.WIDTH, 159));
                return;
            }
            // 8 to 14 cards use a second full-width row 14 pixels lower at y = 173.
            if (Cards.Count <= CardsPerRow * 2) // two rows, max. 14 cards
            {
                for (int i = 0; i < CardsPerRow; i++)
                    Cards[i].SetLocation(new Point(15 + i * Card.WIDTH, 159));
                for (int i = CardsPerRow; i < Cards.Count; i++)
                    Cards[i].SetLocation(new Point(15 + (i - CardsPerRow) * Card.WIDTH, 173));
                return;
            }

            // Beyond 14 cards, cards overlap so only a 14-pixel corner shows, 19 per row in up to
            // 3 rows. With 20 cards, 19 fill row 0 and the 20th sits at (15, 173). Cards past the
            // 57th keep their earlier location.
            int cnt = 0;
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 19; i++)
                {
                    Cards[cnt].SetLocation(new Point(15 + i * CardCornerSize, 159 + CardCornerSize * j));
                    cnt++;
                    if (cnt == Cards.Count)
                        return;
                }
            }
        }

        #endregion Render

        #region Game Logic

        /// <summary>
        /// Exchanges all the cards with another player.
        /// </summary>
        /// <param name="otherPlayer">the other player to exchange the cards with.</param>
        public void ExchangeCards(Player otherPlayer)
        {
            // Each side gets a new list: the other player takes a copy of this hand, and this
            // player takes a copy of the other's old list.
            List<Card> tempDeck = otherPlayer.Cards;
            otherPlayer.Cards = new List<Card>(Cards);
            Cards = new List<Card>(tempDeck);

            // AI hands are stacked on the deck spot with a fresh count. Human hands are re-laid
            // out and have their selection clamped, because the new hand may be shorter.
            if (IsAI)
            {
                Cards.ForEach(c => c.SetLocation(AIDeckLocation));
                CardCountStr = Cards.Count.ToString();
            }
            else
            {
                // SortCards also lays the received cards out in the hand's rows.
                SortCards();
                CheckCorrectActiveCardIdx();
            }

            if (otherPlayer.IsAI)
            {
                otherPlayer.Cards.ForEach(c => c.SetLocation(otherPlayer.AIDeckLocation));
                otherPlayer.CardCountStr = otherPlayer.Cards.Count.ToString();
            }
            else
            {
                otherPlayer.SortCards();
                otherPlayer.CheckCorrectActiveCardIdx();
            }
        }

        /// <summary>
        /// Updates the number of cards this AI has.
        /// </summary>
        public void UpdateAICardCount()
        {
            CardCountStr = Cards.Count.ToString();
        }
        /// <summary>
        /// Updates the SelCardIdx so it's valid after a deck exchange.
        /// </summary>
        public void CheckCorrectActiveCardIdx()
        {
            // Clamps to the last card. On an empty hand this becomes -1, which the setter keeps as
            // -1.
            if (SelCardIdx >= Cards.Count)
                SelCardIdx = Cards.Count - 1;
        }
        /// <summary>
        /// Assigns a new deck to this player and sorts it if necessary.
        /// </summary>
        /// <param name="newDeck">The new deck of cards for this player.</param>
        public void GiveNewDeck(List<Card> newDeck)
        {
            // Refuses an empty deck, so every player given a deck has at least one card.
            if (newDeck.Count == 0)
                throw new Exception("Can not give an empty deck to a player.");

            Cards = new List<Card>(newDeck);

            if (IsAI)
            {
                Cards.ForEach(c => c.SetLocation(AIDeckLocation));
                CardCountStr = Cards.Count.ToString();
            }
            else
            {
                SortCards();
                CheckCorrectActiveCardIdx();
            }
        }
        /// <summary>
        /// Draws number of amount cards to this player's deck.
        /// </summary>
        public void ForceDraw(int amount)
        {
            // Stops early if the stack runs out, so fewer than amount cards may arrive.
            for (int i = 0; i < amount; i++)
            {
                if (!Level.Instance.CardStack.HasCards)
                    break;
                Card card = Level.Instance.CardStack.GetCard();
                card.SetCanPlay(this);
                Cards.Add(card);

                // Identity with Level.Instance.Human_Player, not IsAI, decides between deck
                // placement and hand sorting.
                if (this != Level.Instance.Human_Player)
                    card.SetLocation(AIDeckLocation);
            }
            if (this == Level.Instance.Human_Player)
            {
                SortCards();
            }
            else
                CardCountStr = Cards.Count.ToString();
        }
        /// <summary>
        /// Plays a card from this player and sorts the card stack.
        /// </summary>
        /// <param name="card">The card to play.</param>
        private void PlayCard(Card card)
        {
            // Only non-wild cards advance the turn from Play; a wild card waits for the color
            // chosen in HandleInput, which then calls NextTurn.
            card.Play(!card.IsAnyWild); // wild cards proceed to the next turn once a color has been chosen.
            HasPlayedACardThisTurn = true;
            if (card.IsAnyWild)
                IsSelectingColorForThisCard = card;
            // The card is removed after Play. SortCards then re-lays the hand, and the index is
            // clamped because the last slot may have disappeared.
            Cards.Remove(card);
            SortCards();
            if (SelCardIdx >= Cards.Count)
                SelCardIdx = Cards.Count - 1;
            if (IsAI)
                CardCountStr = Cards.Count.ToString();
        }
        /// <summary>
        /// Draws a new card and returns it.
        /// </summary>
        /// <param name="proceedToNextTurnOnArrival">When the card has been drawn, should the game automatically proceed to the next turn?</param>
        /// <returns>The card that was drawn or null on failure.</returns>
        private Card DrawCard(bool proceedToNextTurnOnArrival, bool playThisCardIfPossible)
        {
            // Returns null with no side effects when the stack is empty; HasDrawnACardThisTurn is
            // set only when a card really comes off the stack.
            if (Level.Instance.CardStack.HasCards)
            {
                Card card = Level.Instance.CardStack.GetCard();
                HasDrawnACardThisTurn = true;
                card.SetCanPlay(this);
                // The AI paths pass true here, so a playable drawn card goes straight to the pile
                // with an AI-chosen color. The human paths pass false, so the card is handed to
                // the player.
                if (playThisCardIfPossible &&
                    card.CanBePlayed)
                {
                    HasPlayedACardThisTurn = true;
                    if (card.IsAnyWild)
                        ChoseBestColorForWildCard(card);
                    card.Play(proceedToNextTurnOnArrival);
                }
                else
                    card.GiveToPlayer(this, proceedToNextTurnOnArrival);

                if (IsAI)
                {
                    CardCountStr = Cards.Count.ToString();
                }
                return card;
            }
            return null;
        }
        /// <summary>
        /// Recomputes CanBePlayed for every card against the current game state, which both the
        /// playable-only cycling and the AI rely on.
        /// </summary>
        public void SetAllCardsPlayStatus()
        {
            Cards.ForEach(c => c.SetCanPlay(this));
        }

        #endregion Game Logic

        #region Input Handling

        public void HandleInput(uint buttons)
        {
            // Two input modes: normal hand control, or choosing a color for a pending wild card.
            if (IsSelectingColorForThisCard == null)
            {
                if ((buttons & LEFT_MASK) == LEFT_MASK)
                {
                    // The setter wraps the index; with only-playable cycling on, stepping
                    // continues until a playable card is reached.
                    --SelCardIdx;
                    if (SettingsMgr.Instance.OnlyCycleThroughPlayableCards &&
                        Cards.Count > 0)
                    {
                        // This guard keeps the while loop from spinning forever when no card in
                        // the hand is playable.
                        if (Cards.Any(c => c.CanBePlayed))
                        {
                            while (!SelCard.CanBePlayed)
                                --SelCardIdx;
                        }
                    }
                }
                else if ((buttons & RIGHT_MASK) == RIGHT_MASK)
                {
                    ++SelCardIdx;
                    if (SettingsMgr.Instance.OnlyCycleThroughPlayableCards && Cards.Count > 0)
                    {
                        if (Cards.Any(c => c.CanBePlayed))
                        {
                            while (!SelCard.CanBePlayed)
                                ++SelCardIdx;
                        }
                    }
                }
                else if ((buttons & UP_MASK) == UP_MASK)
                {
                    // UP moves focus one step up: from the skip-turn helper back to the hand, or
                    // from the hand to the card stack. DOWN mirrors this, giving the order stack,
                    // hand, skip helper.
                    if (!Level.Instance.SkipTurnHelper.HasFocus)
                        Level.Instance.CardStack.HasFocus = true;
                    else
                        Level.Instance.SkipTurnHelper.HasFocus = false;
                }
                else if ((buttons & DOWN_MASK) == DOWN_MASK)
                {
                    if (Level.Instance.CardStack.HasFocus)
                        Level.Instance.CardStack.HasFocus = false;
                    else
                        Level.Instance.SkipTurnHelper.HasFocus = true;
                }
                else if ((buttons & BACK_MASK) == BACK_MASK)
                {
                    // BACK opens the main menu whether or not it is this player's turn.
                    Engine.ActiveMenu = new MainMenu();
                }
                else if (Level.Instance.ActivePlayer == this && (buttons & SELECT_MASK) == SELECT_MASK)
                {
                    // SELECT acts on whichever element has focus, and only on this player's turn.
                    // With neither helper focused, the selected card is played only if it is
                    // playable.
                    if (!Level.Instance.CardStack.HasFocus && !Level.Instance.SkipTurnHelper.HasFocus)
                    {
                        if (SelCard.CanBePlayed)
                            PlayCard(SelCard);
                    }
                    else if (Level.Instance.CardStack.HasFocus)
                    {
                        // The card stack allows one draw per turn, then returns focus to the hand.
                        if (!HasDrawnACardThisTurn)
                        {
                            DrawCard(false, false);
                            Level.Instance.CardStack.HasFocus = false;
                        }
                    }
                    else
                    {
                        // The skip-turn helper draws once if nothing was drawn or played this
                        // turn. If the setting allows, a playable non-wild drawn card is played at
                        // once; otherwise the turn ends. When a draw already happened, drawnCard
                        // stays null and the turn simply ends.
                        Card drawnCard = null;
                        if (!HasDrawnACardThisTurn && !HasPlayedACardThisTurn)
                            drawnCard = DrawCard(false, false);

                        if (SettingsMgr.Instance.AutoPlaySkipTurnDrawings && drawnCard != null && drawnCard.CanBePlayed && !drawnCard.IsAnyWild)
                            PlayCard(drawnCard);
                        else
                        {
                            Level.Instance.NextTurn();
                            Level.Instance.SkipTurnHelper.HasFocus = false;
                        }
                    }
                }
            }
            else // IsSelectingColorForThisCard != null
            {
                if ((buttons & SELECT_MASK) == SELECT_MASK)
                {
                    // Confirms the color highlighted in WildColorSelector and leaves color mode.
                    // NextTurn is called here only while Level has no MovingCard.
                    IsSelectingColorForThisCard.ChoseWildColor(WildColorSelector.Instance.SelectedCardColor);
                    IsSelectingColorForThisCard = null;
                    if(Level.Instance.MovingCard == null)
                        Level.Instance.NextTurn();
                }
                else if ((buttons & LEFT_MASK) == LEFT_MASK ||
                        (buttons & RIGHT_MASK) == RIGHT_MASK)
                {
                    // LEFT and RIGHT swap index 0 with 3 and 1 with 2. UP and DOWN swap 0 with 1
                    // and 2 with 3, so any two presses move the highlight across all four choices.
                    // Indices outside 0 to 3 are left unchanged.
                    switch (WildColorSelector.Instance.SelectedColorIdx)
                    {
                        default: break;
                        case 0: WildColorSelector.Instance.SelectedColorIdx = 3; break;
                        case 1: WildColorSelector.Instance.SelectedColorIdx = 2; break;
                        case 2: WildColorSelector.Instance.SelectedColorIdx = 1; break;
                        case 3: WildColorSelector.Instance.SelectedColorIdx = 0; break;
                    }
                }
                else if ((buttons & UP_MASK) == UP_MASK ||
                        (buttons & DOWN_MASK) == DOWN_MASK)
                {
                    switch (WildColorSelector.Instance.SelectedColorIdx)
                    {
                        default: break;
                        case 0: WildColorSelector.Instance.SelectedColorIdx = 1; break;
                        case 1: WildColorSelector.Instance.SelectedColorIdx = 0; break;
                        case 2: WildColorSelector.Instance.SelectedColorIdx = 3; break;
                        case 3: WildColorSelector.Instance.SelectedColorIdx = 2; break;
                    }
                }
            }
        }

        #endregion Input Handling

        #region AI Logic

        /// <summary>
        /// Plays a card on it's own, it doesn't check if the color matches or if all conditions are met.
        /// </summary>
        /// <param name="card">The card to play.</param>
        private void PlayCardForAI(Card card)
        {
            // The color is picked before Play(true), so the turn advances at once with no
            // color-selection step.
            if (card.IsAnyWild)
                ChoseBestColorForWildCard(card);
            card.Play(true);
            Cards.Remove(card);
            CardCountStr = Cards.Count.ToString();
        }
        /// <summary>
        /// Plays the first playable card in hand order.
        /// </summary>
        private bool PlayFirstPlayableCard()
        {
            // Easy AI: the first playable card in list order. AI hands are not sorted, so this is
            // the order in which cards arrived.
            for (int i = 0; i < Cards.Count; i++)
            {
                if (Cards[i].CanBePlayed)
                {
                    PlayCardForAI(Cards[i]);
                    return true;
                }
            }
            return false;
        }
        private void ChoseBestColorForWildCard(Card forThisCard)
        {
            if (!forThisCard.IsAnyWild)
                throw new Exception("ChoseBestColorForWildCard(): can't chose the color for a non-wild card.");

            // A hand of only colorless cards has no color to count, so a random color is used
            // instead.
            int nrOfValidCards = Cards.Where(c => c.CardColor != eCardColor.None).Count();
            if (nrOfValidCards == 0)
            {
                forThisCard.ChoseRandomWildColor();
                return;
            }

            // Try to chose the best color based on the number of cards with the same color.
            Dictionary<eCardColor, int> nrOfCardsPerColor = new Dictionary<eCardColor, int>
            {
                { eCardColor.Red, 0 },
                { eCardColor.Green, 0 },
                { eCardColor.Blue, 0 },
                { eCardColor.Yellow, 0 },
            };

            foreach (Card c in Cards)
            {
                if (c.CardColor != eCardColor.None)
                    ++nrOfCardsPerColor[c.CardColor];
            }

            // Strict comparisons give ties to the earlier color in the order Red, Green, Blue,
            // Yellow. With counts Red 2, Green 3, Blue 3, Yellow 1, Green wins.
            eCardColor largestColor = eCardColor.Red;
            int max = nrOfCardsPerColor[eCardColor.Red];

            if (nrOfCardsPerColor[eCardColor.Green] > max)
            {
                largestColor = eCardColor.Green;
                max = nrOfCardsPerColor[eCardColor.Green];
            }
            if (nrOfCardsPerColor[eCardColor.Blue] > max)
            {
                largestColor = eCardColor.Blue;
                max = nrOfCardsPerColor[eCardColor.Blue];
            }
            if (nrOfCardsPerColor[eCardColor.Yellow] > max)
            {
                largestColor = eCardColor.Yellow;
                max = nrOfCardsPerColor[eCardColor.Yellow];
            }

            forThisCard.ChoseWildColor(largestColor);
        }
        private void MakeNormalAIMove()
        {
            Card cardToPlay = null;
            
            // Collects every card whose CanBePlayed flag is set; the choices below pick only from
            // this list.
            List<Card> playableCards = new List<Card>();
            foreach (var c in Cards)
            {
                if (c.CanBePlayed)
                    playableCards.Add(c);
            }

            // With nothing playable, the AI draws one card, plays it if possible, and the turn
            // advances either way.
            if (playableCards.Count == 0)
            {
                DrawCard(true, true);
                return;
            }

            // first, if the next player is close to winning, play an action card against them:
            int nextPlayerCardCount = Level.Instance.NextPlayer.Cards.Count;
            // When the next player holds 2 or fewer cards, the first match in the order Wild4,
            // DrawTwo, Skip, Reverse, RotateDecks is played.
            if (nextPlayerCardCount <= 2)
            {
                cardToPlay = playableCards.Find(c => c.IsWild4);
                if (cardToPlay == null)
                {
                    cardToPlay = playableCards.Find(c => c.IsDrawTwo);
                    if (cardToPlay == null)
                    {
                        cardToPlay = playableCards.Find(c => c.IsSkipTurn);
                        if (cardToPlay == null)
                        {
                            cardToPlay = playableCards.Find(c => c.IsReverse);
                            if (cardToPlay == null)
                                cardToPlay = playableCards.Find(c => c.IsRotateDecks);
                        }
                    }
                }
            }

            if (cardToPlay == null)
            {
                // Otherwise a playable rotate-decks card is preferred before any other choice.
                cardToPlay = playableCards.Find(c => c.IsRotateDecks);

                // if the AI may not finish with a wild card, get rid of its wild cards while it still has a few cards left
                if (cardToPlay == null && !SettingsMgr.Instance.AllowFinishWithWildCard && Cards.Count <= 3)
                {
                    // The check covers the whole hand, but only playable wilds can be chosen,
                    // plain Wild before Wild4.
                    if (Cards.Where(c => c.IsAnyWild).Count() > 0)
                    {
                        cardToPlay = playableCards.Find(c => c.IsWild);
                        if (cardToPlay == null)
                            cardToPlay = playableCards.Find(c => c.IsWild4);
                    }
                }

                if (cardToPlay == null)
                {
                    // Cards whose Number is -1 are left out. The color with the most playable
                    // numbered cards wins, with ties going to the earlier color starting with red,
                    // and a random card of that color is played.
                    var red_cards = playableCards.Where(c => c.Number != -1 && c.CardColor == eCardColor.Red).ToList();
                    var green_cards = playableCards.Where(c => c.Number != -1 && c.CardColor == eCardColor.Green).ToList();
                    var blue_cards = playableCards.Where(c => c.Number != -1 && c.CardColor == eCardColor.Blue).ToList();
                    var yellow_cards = playableCards.Where(c => c.Number != -1 && c.CardColor == eCardColor.Yellow).ToList();

                    List<Card> cardsToChoseFrom = red_cards;
                    if (green_cards.Count > cardsToChoseFrom.Count)
                        cardsToChoseFrom = green_cards;
                    if (blue_cards.Count > cardsToChoseFrom.Count)
                        cardsToChoseFrom = blue_cards;
                    if (yellow_cards.Count > cardsToChoseFrom.Count)
                        cardsToChoseFrom = yellow_cards;

                    if(cardsToChoseFrom.Count > 0)
                        cardToPlay = cardsToChoseFrom[Utils.RandomNr(0, cardsToChoseFrom.Count - 1)];
                }
                

                // Fallback: a random card among all playable ones, so cardToPlay is always set
                // before PlayCardForAI.
                if(cardToPlay == null)
                    cardToPlay = playableCards[Utils.RandomNr(0, playableCards.Count-1)];
            }

            PlayCardForAI(cardToPlay);
        }

        public void MakeAIMove()
        {
            // Normal and Hard share the same logic; any other value throws.
            switch (SettingsMgr.Instance.AIDifficulty)
            {
                case eAIDifficulty.Easy:
                    if (!PlayFirstPlayableCard())
                        DrawCard(true, true);
                    break;
                case eAIDifficulty.Normal:
                case eAIDifficulty.Hard:
                    MakeNormalAIMove();
                    break;
                default:
                    throw new Exception();
            }
        }

        #endregion AI Logic

        #region Rendering

        public void RenderCards(ref Graphics g)
        {
            // AI seats show only the card back and the count text. The human hand draws every
            // card, with the selection frame on SelCardIdx only while neither the stack nor the
            // skip helper has focus.
            if (IsAI)
            {
                g.DrawImage(Card.BackTexture, new RectangleF(AIDeckLocation.X, AIDeckLocation.Y, Card.WIDTH, Card.HEIGHT));
                g.DrawString(CardCountStr, AIDeckCntFont, Brushes.White, AIDeckCntLocation);
            }
            else
            {
                for (int i = 0; i < Cards.Count; i++)
                {
                    Cards[i].RenderInHand(ref g);
                    if (i == SelCardIdx && !Level.Instance.CardStack.HasFocus && !Level.Instance.SkipTurnHelper.HasFocus)
                        Cards[i].RenderSelectionFrame(ref g);
                    else
                        Cards[i].RenderFrameAuto(ref g);
                }
            }
        }

        #endregion Rendering
    }
}
