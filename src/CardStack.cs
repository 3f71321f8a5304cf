/*
 * Holds the draw pile for a round of the card game. Renew fills it with a fixed set of colored
 * number and action cards and shuffles it. DealCards hands out the starting cards, and GetCard and
 * AddToBottom take and return cards during play. The pile size is kept as the string DeckCount,
 * which Render draws over the card back, and each method that changes the list refreshes it. Renew
 * and DealCards read player lists from Level.Instance, so the players must be set up before either
 * one runs.
 */
using System.Collections.Generic;
using System.Drawing;

namespace G19Uno 
{ 
    public class CardStack
    {
        private static readonly Rectangle RenderRect = new Rectangle(100, 77, Card.WIDTH, Card.HEIGHT);
        private static readonly Font DeckCntFont = new Font("Arial", 14, FontStyle.Regular);
        private static readonly Point Location = new Point(85, 92);
        public bool HasFocus;
        
        private List<Card> Cards = new List<Card>();
        private string DeckCount = "0";

        #region Properties

        public bool HasCards
        {
            get { return Cards.Count > 0; }
        }

        #endregion //Properties

        public CardStack()
        {
        }

        /// <summary>
        /// Builds 19 number cards per color (76), 8 black cards, 4 draw twos, 4 skips and 4
        /// reverses, which is 96 cards. There are 100 when the 4 exchange cards are included.
        /// Exchange cards are added only with more than two players and AllowExchangeCards set, or
        /// with exactly two players and AllowExchangeCardsWith2Players set.
        /// </summary>
        public void Renew()
        {
            Cards.Clear();
            //populate
            AddColoredNumbers(eCardColor.Blue);
            AddColoredNumbers(eCardColor.Green);
            AddColoredNumbers(eCardColor.Red);
            AddColoredNumbers(eCardColor.Yellow);

            //the black cards
            for (int i = 0; i < 4; i++)
            {
                Cards.Add(Card.CreateWild4());
                Cards.Add(Card.CreateWild());
            }

            //draw twos
            Cards.Add(Card.CreateDrawTwo(eCardColor.Red));
            Cards.Add(Card.CreateDrawTwo(eCardColor.Green));
            Cards.Add(Card.CreateDrawTwo(eCardColor.Blue));
            Cards.Add(Card.CreateDrawTwo(eCardColor.Yellow));

            //exchanges
            if ((SettingsMgr.Instance.AllowExchangeCards && Level.Instance.All_Players.Count > 2) || (SettingsMgr.Instance.AllowExchangeCardsWith2Players && Level.Instance.All_Players.Count == 2))
            {
                Cards.Add(Card.CreateExchange(eCardColor.Red));
                Cards.Add(Card.CreateExchange(eCardColor.Green));
                Cards.Add(Card.CreateExchange(eCardColor.Blue));
                Cards.Add(Card.CreateExchange(eCardColor.Yellow));
            }

            //and the skip turn
            Cards.Add(Card.CreateSkipTurn(eCardColor.Red));
            Cards.Add(Card.CreateSkipTurn(eCardColor.Green));
            Cards.Add(Card.CreateSkipTurn(eCardColor.Blue));
            Cards.Add(Card.CreateSkipTurn(eCardColor.Yellow));

            //and the reverse
            Cards.Add(Card.CreateReverse(eCardColor.Red));
            Cards.Add(Card.CreateReverse(eCardColor.Green));
            Cards.Add(Card.CreateReverse(eCardColor.Blue));
            Cards.Add(Card.CreateReverse(eCardColor.Yellow));

            // Counted before Shuffle, which only reorders the list.
            DeckCount = Cards.Count.ToString();

            //randomize, no deals
            Shuffle();
        }

        /// <summary>
        /// Adds one zero and two each of 1 through 9, which is 19 cards for the given color.
        /// </summary>
        private void AddColoredNumbers(eCardColor color)
        {
            Cards.Add(new Card(color, 0));
            for (int i = 0; i < 2; i++)
            {
                for (int j = 1; j <= 9; j++)
                {
                    Cards.Add(new Card(color,j));
                }
            }
        }

        private void Shuffle()
        {
            int count = Cards.Count;

            // Each position is swapped with an index from the unshuffled rest only, so all the
            // orders are equally likely.
            for (int i = 0; i < count; i++)
            {
                Cards.Swap(i, Utils.RandomNr(i, count - 1));
            }
        }

        /// <summary>
        /// Deals one card per player per round, human first and then each AI in list order, for
        /// AmountOfStartCards rounds. For example, 7 cards with 3 AI players takes 28 cards. AI
        /// cards are moved to that player's deck location, while the human's cards keep their own
        /// location.
        /// </summary>
        public void DealCards()
        {
            for (int i = 0; i < SettingsMgr.Instance.AmountOfStartCards; i++)
            {
                //pop card for human player
                Level.Instance.Human_Player.Cards.Add(Cards.Pop());

                //for each AI player we're going to need a separate card with its deck location
                for (int j = 0; j < Level.Instance.AI_Players.Count; j++)
                {
                    Card card = Cards.Pop();
                    card.SetLocation(Level.Instance.AI_Players[j].AIDeckLocation);
                    Level.Instance.AI_Players[j].Cards.Add(card);
                }
            }

            // Refreshed once after dealing, and each AI's shown count is updated after all of its
            // cards are in.
            DeckCount = Cards.Count.ToString();

            foreach (Player p in Level.Instance.AI_Players)
            {
                p.UpdateAICardCount();
            }
        }

        public void AddToBottom(Card card)
        {
            // Inserting at index 0 places the card ahead of all others in the list, and the shown
            // count grows by one.
            Cards.Insert(0, card);
            DeckCount = Cards.Count.ToString();
        }

        /// <summary>
        /// Requires HasCards. The top card is moved to the pile's screen location before it is
        /// removed, and the count is set to the size after removal.
        /// </summary>
        public Card GetCard()
        {
            Cards.Peek().SetLocation(Location);
            DeckCount = (Cards.Count - 1).ToString();
            return Cards.Pop();
        }

        public void Render(ref Graphics g)
        {
            //draw the card
            g.DrawImage(Card.BackTexture, RenderRect);

            //draw the deck count
            g.DrawString(DeckCount, DeckCntFont, Brushes.White, RenderRect.X + 10, RenderRect.Y + 10);

            // The selection frame is drawn over the card back only while the pile has input focus.
            if (HasFocus)
                g.DrawImage(Card.SelectionFrame, RenderRect);
        }
    }
}
