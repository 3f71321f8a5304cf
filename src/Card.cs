/*
 * Models one card: its kind flags, colour and number, the cell its face occupies on a sprite
 * sheet, its screen rectangle, and an animated move either to the flipped-card pile or into a
 * player's hand. Factory methods build the action and wild cards, and the public constructor
 * builds numbered ones. Play or GiveToPlayer calls MoveTo, which records the destination and
 * registers the card as Level.MovingCard. Each call to Move then steps the card until it arrives,
 * applies pile effects or joins the hand, clears MovingCard, switches the mode and may start the
 * next turn. SetCanPlay checks the card against Level.FlippedCard and the rule settings, and its
 * result drives the gray overlay and the frame colour when the card is rendered.
 */
#region Using Directives

using System.Drawing;
using System.Linq;

#endregion

namespace G19Uno
{
    public class Card
    {
        #region Datamember

        /// <summary>
        /// Every texture here is a static field, so each image is loaded once for the type and
        /// shared by all cards. A card only keeps which sheet it draws from (ActiveTexture) and
        /// which 40×56 cell of that sheet (SourceRect).
        /// </summary>
        private static readonly Image GrayedOutOverlayTexture = Utils.TextureFromDisk("Cards/grayedOutOverlay.png");
        private static readonly Image SkipTurnSheet = Utils.TextureFromDisk("Cards/SkipTurnSheet.png");
        private static readonly Image DrawTwoSheet = Utils.TextureFromDisk("Cards/DrawTwoSheet.png");
        private static readonly Image ExchangeSheet = Utils.TextureFromDisk("Cards/ExchangeSheet.png");
        private static readonly Image WildSheet = Utils.TextureFromDisk("Cards/WildSheet.png");
        private static readonly Image Wild4Sheet = Utils.TextureFromDisk("Cards/Wild4Sheet.png");	
        private static readonly Image ReverseSheet = Utils.TextureFromDisk("Cards/ReverseSheet.png");
        public static readonly Image SelectionFrame = Utils.TextureFromDisk("Frames/Red.png");
        private static readonly Image NumberedSheetTexture = Utils.TextureFromDisk("Cards/NumberedCardSheetRGBY.png");
        public static readonly Image BackTexture = Utils.TextureFromDisk("Cards/BackTexture.png");
        private static readonly Image FrameGold = Utils.TextureFromDisk("Frames/Gold.png");
        private static readonly Image FrameSilver = Utils.TextureFromDisk("Frames/Silver.png");
        /// <summary>
        /// Whole-image source rectangle for the frame and overlay images, which are drawn over a
        /// card at its full size.
        /// </summary>
        private static readonly Rectangle FrameSourceRect = new Rectangle(0, 0, WIDTH, HEIGHT);
        /// <summary>
        /// Pixels a moving card advances per Move call. It is also the snap distance: a card within
        /// 7.2 pixels of its destination lands on the next call instead of stepping past it.
        /// </summary>
        private const float Velocity = 7.2f;
        /// <summary>
        /// Size of one cell on every sprite sheet and of the card on screen; SetLocation and all
        /// source rectangles are built from these two values.
        /// </summary>
        public const int WIDTH = 40;
        public const int HEIGHT = 56;
        public bool IsWild4;
        public bool IsWild;
        public bool IsDrawTwo;
        public bool IsRotateDecks;
        public bool IsSkipTurn;
        public bool IsReverse;
        /// <summary>
        /// eCardColor.None marks a wild card whose colour has not been chosen yet; ChoseWildColor
        /// replaces it with a real colour.
        /// </summary>
        public eCardColor CardColor;
        public RectangleF DestRect;
        /// <summary>
        /// During a move, null means the destination is the flipped-card pile; otherwise it is the
        /// player whose hand receives the card on arrival.
        /// </summary>
        private Player MoveToPlayer;
        private bool ProceedToNextTurnAfterMove;
        private bool IsVisibleMovement;
        private Image ActiveTexture;
        /// <summary>
        /// Holds Utils.InvalidPoint while the card is at rest. MoveTo sets a real target, and Move
        /// resets the field on arrival.
        /// </summary>
        private PointF MoveDest = Utils.InvalidPoint;
        private bool m_CanBePlayed;
        private Rectangle SourceRect;
        /// <summary>
        /// Stays -1 for action and wild cards, because only the numbered constructor sets a real
        /// number. SetCanPlay relies on this -1 to limit number matching to numbered cards.
        /// </summary>
        public int Number = -1;

        #endregion

        #region Properties

        public bool IsAnyWild
        {
            get
            {
                return (this.IsWild || this.IsWild4);
            }
        }

        /// <summary>
        /// Written only by SetCanPlay, so it reflects the FlippedCard and the rules as of the last
        /// SetCanPlay call, not the current state of the pile.
        /// </summary>
        public bool CanBePlayed
        {
            get
            {
                return this.m_CanBePlayed;
            }
            private set
            {
                this.m_CanBePlayed = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shared starting point for the factory methods. It sets the colour and a first-cell
        /// source rectangle but no texture, so each factory must assign ActiveTexture and its own
        /// flag.
        /// </summary>
        private Card(eCardColor cardColor)
        {
            this.CardColor = cardColor;
            this.SourceRect = new Rectangle(0, 0, WIDTH, HEIGHT);
        }
        /// <summary>
        /// The numbered sheet has one row per colour and one column per number, with colour values
        /// counted from 1. For a colour whose enum value is 2 and number 5, the cell is X = 5 × 40
        /// = 200 and Y = 56 × 2 − 56 = 56.
        /// </summary>
        public Card(eCardColor cardColor, int number)
        {
            this.CardColor = cardColor;
            this.Number = number;

            this.ActiveTexture = NumberedSheetTexture;
            this.SourceRect = new Rectangle(number * WIDTH, HEIGHT * (int)cardColor - HEIGHT, WIDTH, HEIGHT);
        }
        /// <summary>
        /// Action sheets lay the colours out in a single row, so a colour with enum value 3 takes
        /// the cell at X = 40 × (3 − 1) = 80. The draw-two, skip and reverse factories below use
        /// the same layout.
        /// </summary>
        public static Card CreateExchange(eCardColor cardColor)
        {
            Card c = new Card(cardColor);
            c.IsRotateDecks = true;
            c.ActiveTexture = ExchangeSheet;
            c.SourceRect = new Rectangle(WIDTH * ((int)cardColor - 1), 0, WIDTH, HEIGHT);
            return c;
        }
        public static Card CreateDrawTwo(eCardColor cardColor)
        {
            Card c = new Card(cardColor);
            c.IsDrawTwo = true;
            c.ActiveTexture = DrawTwoSheet;
            c.SourceRect = new Rectangle(WIDTH * ((int)cardColor - 1), 0, WIDTH, HEIGHT);
            return c;
        }
        public static Card CreateSkipTurn(eCardColor cardColor)
        {
            Card c = new Card(cardColor);
            c.IsSkipTurn = true;
            c.ActiveTexture = SkipTurnSheet;
            c.SourceRect = new Rectangle(WIDTH * ((int)cardColor - 1), 0, WIDTH, HEIGHT);
            return c;
        }
        public static Card CreateReverse(eCardColor cardColor)
        {
            Card c = new Card(cardColor);
            c.IsReverse = true;
            c.ActiveTexture = ReverseSheet;
            c.SourceRect = new Rectangle(WIDTH * ((int)cardColor - 1), 0, WIDTH, HEIGHT);
            return c;
        }
        /// <summary>
        /// Wild cards start uncoloured (None) in column 0 of their sheet; ChoseWildColor later
        /// moves them to a coloured column.
        /// </summary>
        public static Card CreateWild()
        {
            Card c = new Card(eCardColor.None);
            c.IsWild = true;
            c.ActiveTexture = WildSheet;
            c.SourceRect = new Rectangle(0, 0, WIDTH, HEIGHT);
            return c;
        }
        public static Card CreateWild4()
        {
            Card c = new Card(eCardColor.None);
            c.IsWild4 = true;
            c.ActiveTexture = Wild4Sheet;
            c.SourceRect = new Rectangle(0, 0, WIDTH, HEIGHT);
            return c;
        }

        /// <summary>
        /// Keeps the size fixed at one card cell and changes only the top-left corner, which Move
        /// reads back to step the position.
        /// </summary>
        public void SetLocation(PointF location)
        {
            this.DestRect = new RectangleF(location.X,
                location.Y,
                WIDTH,
                HEIGHT);
        }

        /// <summary>
        /// Unlike the action sheets, the wild sheets keep column 0 for the uncoloured face, so a
        /// colour with enum value n lands in column n. For example, value 3 gives X = 120. Throws
        /// for any non-wild card.
        /// </summary>
        public void ChoseWildColor(eCardColor color)
        {
            if (IsAnyWild)
            {
                this.SourceRect.X = WIDTH * (int)color;
                this.CardColor = color;
                return;
            }
            throw new System.Exception("Cannot chose a color for a non-wild card.");
        }

        /// <summary>
        /// Picks a colour in the range from Red to Yellow through Utils.RandomNr and applies it the
        /// same way a chosen colour is applied.
        /// </summary>
        public void ChoseRandomWildColor()
        {
            this.ChoseWildColor((eCardColor)Utils.RandomNr((int)eCardColor.Red, (int)eCardColor.Yellow));
        }
        /// <summary>
        /// Performs one step of the move set up by MoveTo. Away from the target, it shifts the card
        /// by Velocity along Utils.GetMoveDir. Once within Velocity, it snaps to the target and
        /// finishes the move: a card bound for the pile becomes the flipped card and applies its
        /// effects, while a card bound for a player joins that hand.
        /// </summary>
        public void Move()
        {
            if (Utils.DistanceBetween(this.MoveDest, this.DestRect.ToPointF()) <= Velocity)
            {
                bool isColoredWild = false;

                #region Play FX
                AudioMgr.Instance.PlayFX("cardDrop1");
                #endregion

                this.SetLocation(this.MoveDest);

                if (this.MoveToPlayer == null)
                {
                    Level.Instance.AddFlippedCard(this);
                    // The first player found with no cards ends the game, and true is passed when
                    // that player is human. The return skips the card's effects, the mode switch
                    // and the turn advance.
                    foreach (Player p in Level.Instance.All_Players)
                    {
                        if (p.Cards.Count == 0)
                        {
                            Level.Instance.Endgame(!p.IsAI);
                            return;
                        }
                    }
                    // Each effect flag is tested on its own, and each factory method sets only one
                    // of them per card.
                    if (this.IsWild4)
                    {
                        Level.Instance.NextPlayer.ForceDraw(4);
                        AudioMgr.Instance.PlayFX("ding1");
                    }
                    if (this.IsDrawTwo)
                    {
                        Level.Instance.NextPlayer.ForceDraw(2);
                        AudioMgr.Instance.PlayFX("ding1");
                    }
                    if (this.IsRotateDecks)
                    {
                        Level.Instance.RotateCards();
                        AudioMgr.Instance.PlayFX("exchange");
                    }
                    // A wild card whose colour was already chosen forces the turn to advance
                    // below, even when the move was started without proceedToNextTurnAfterMove.
                    if (this.IsAnyWild && (this.CardColor != eCardColor.None))
                    {
                        isColoredWild = true;
                    }
                    if (this.IsReverse)
                    {
                        Level.Instance.ReverseDirection();
                        AudioMgr.Instance.PlayFX("reverse");
                    }
                }
                else
                {
                    // CanBePlayed is computed after the card is in the hand, so the
                    // finish-with-wild rule in SetCanPlay counts this card. The human's hand is
                    // resorted, while an AI's card is parked at that player's deck location and
                    // only the card count is updated.
                    this.MoveToPlayer.Cards.Add(this);
                    this.SetCanPlay(this.MoveToPlayer);
                    if (this.MoveToPlayer == Level.Instance.Human_Player)
                    {
                        this.MoveToPlayer.SortCards();
                    }
                    if (this.MoveToPlayer != Level.Instance.Human_Player)
                    {
                        this.SetLocation(this.MoveToPlayer.AIDeckLocation);
                        this.MoveToPlayer.UpdateAICardCount();
                    }
                }
                // Clearing MovingCard and MoveDest ends the move. The mode is chosen from whoever
                // is ActivePlayer at this point, before NextTurn runs, and
                // ProceedToNextTurnAfterMove is reset afterwards so a later move does not inherit
                // it.
                this.MoveToPlayer = null;
                this.MoveDest = Utils.InvalidPoint;
                Level.Instance.MovingCard = null;
                if (Level.Instance.ActivePlayer == Level.Instance.Human_Player)
                {
                    Level.Instance.SwitchMode(eMode.Humans_Turn);
                }
                else
                {
                    Level.Instance.SwitchMode(eMode.AIs_Turn);
                }
                if (this.ProceedToNextTurnAfterMove || isColoredWild)
                {
                    // IsSkipTurn is passed along, for a card played onto the pile and not one drawn
                    // into a hand, so that NextTurn can skip the following player.
                    Level.Instance.NextTurn(this.IsSkipTurn && Level.Instance.FlippedCard == this);
                }
                this.ProceedToNextTurnAfterMove = false;
            }
            else
            {
                PointF from = this.DestRect.ToPointF();
                PointF moveDir = Utils.GetMoveDir(from, this.MoveDest);
                this.SetLocation(from.Add(new PointF(Velocity * moveDir.X, Velocity * moveDir.Y)));
            }
        }


        /// <summary>
        /// Registers this card as Level.MovingCard, replacing any earlier one. The card is shown
        /// face up when heading to the pile or to the human's hand; otherwise RenderMovement draws
        /// its back, so an AI's draws stay hidden.
        /// </summary>
        private void MoveTo(PointF coordinate, Player toThisPlayer, bool proceedToNextTurnAfterMove)
        {
            Level.Instance.MovingCard = this;
            this.MoveDest = coordinate;
            this.MoveToPlayer = toThisPlayer;
            this.ProceedToNextTurnAfterMove = proceedToNextTurnAfterMove;
            this.IsVisibleMovement = (this.MoveToPlayer == null) || (Level.Instance.Human_Player == this.MoveToPlayer);

            AudioMgr.Instance.PlayFX("cardStartMove");
        }


        /// <summary>
        /// Starts from false and returns early when a rule setting forbids the play: a wild on a
        /// wild without stacking, or a hand whose only card is a wild without finishing on a wild.
        /// Otherwise a wild match, a colour match, a number match or the same action kind makes the
        /// card playable. Action and wild cards carry -1, so the &gt; -1 test stops two action
        /// cards of different kinds from matching each other through their shared -1.
        /// </summary>
        public void SetCanPlay(Player owner)
        {
            this.CanBePlayed = false;
            if (!SettingsMgr.Instance.AllowWildCardStacking && (this.IsAnyWild && Level.Instance.FlippedCard.IsAnyWild))
            {
                return;
            }
            if (!SettingsMgr.Instance.AllowFinishWithWildCard && ((owner.Cards.Count == 1) && owner.Cards[0].IsAnyWild))
            {
                return;
            }
            // Either card is wild, and either the colours match or this card is an uncoloured
            // wild. This lets a fresh wild be played on a coloured card, or on a wild where
            // stacking is allowed, or a coloured card on a wild whose colour has been chosen.
            if ((this.IsAnyWild || Level.Instance.FlippedCard.IsAnyWild) && ((Level.Instance.FlippedCard.CardColor == this.CardColor) || (this.CardColor == eCardColor.None)))
            {
                this.CanBePlayed = true;
            }
            else if (Level.Instance.FlippedCard.CardColor == this.CardColor)
            {
                this.CanBePlayed = true;
            }
            else if ((this.Number > -1) && (Level.Instance.FlippedCard.Number == this.Number))
            {
                this.CanBePlayed = true;
            }
            else
            {
                // Cards of the same action kind match across colours, for example a skip on a
                // skip. Wild kinds are left out here because the first branch already handles
                // them.
                bool isSameActionKind = (Level.Instance.FlippedCard.IsReverse && this.IsReverse) ||
                    ((Level.Instance.FlippedCard.IsSkipTurn && this.IsSkipTurn) ||
                     ((Level.Instance.FlippedCard.IsDrawTwo && this.IsDrawTwo) || (Level.Instance.FlippedCard.IsRotateDecks && this.IsRotateDecks)));

                if (isSameActionKind)
                {
                    this.CanBePlayed = true;
                }
            }
        }

        #region MoveInterface
        /// <summary>
        /// Sends the card to the flipped-card pile; its effects run only when it arrives in Move.
        /// </summary>
        public void Play(bool proceedToNextTurnAfterMove)
        {
            this.MoveTo(Level.FlippedCardLocation, null, proceedToNextTurnAfterMove);
        }

        /// <summary>
        /// An AI player receives the card at its deck location, while the human's hand target is a
        /// fixed screen point.
        /// </summary>
        public void GiveToPlayer(Player receivingPlayer, bool proceedToNextTurnOnArrival)
        {
            if (receivingPlayer.IsAI)
            {
                this.MoveTo(receivingPlayer.AIDeckLocation, receivingPlayer, proceedToNextTurnOnArrival);
            }
            else
            {
                this.MoveTo(new PointF(140f, 184f), receivingPlayer, proceedToNextTurnOnArrival);
            }
        }
        #endregion
        /// <summary>
        /// Uses the visibility chosen in MoveTo: the face for pile-bound or human-bound cards, the
        /// shared back texture otherwise.
        /// </summary>
        public void RenderMovement(ref Graphics g)
        {
            if (this.IsVisibleMovement)
            {
                g.DrawImage(this.ActiveTexture, this.DestRect, this.SourceRect, GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(BackTexture, this.DestRect);
            }
        }
        public void Render(ref Graphics g)
        {
            g.DrawImage(this.ActiveTexture, this.DestRect, this.SourceRect, GraphicsUnit.Pixel);
        }
        /// <summary>
        /// The gray overlay is drawn over the face only when the setting is on and the last
        /// SetCanPlay result is false.
        /// </summary>
        public void RenderInHand(ref Graphics g)
        {
            g.DrawImage(this.ActiveTexture, this.DestRect, this.SourceRect, GraphicsUnit.Pixel);
            if (SettingsMgr.Instance.GrayOutUnplayableCards && !this.CanBePlayed)
            {
                g.DrawImage(GrayedOutOverlayTexture, this.DestRect, FrameSourceRect, GraphicsUnit.Pixel);
            }
        }



        /// <summary>
        /// Draws a gold frame for a playable card and a silver one otherwise, both based on the
        /// CanBePlayed value from the last SetCanPlay call.
        /// </summary>
        public void RenderFrameAuto(ref Graphics g)
        {
            if (this.CanBePlayed)
            {
                g.DrawImage(FrameGold, this.DestRect, FrameSourceRect, GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(FrameSilver, this.DestRect, FrameSourceRect, GraphicsUnit.Pixel);
            }
        }

        public void RenderSelectionFrame(ref Graphics g)
        {
            g.DrawImage(SelectionFrame, this.DestRect, FrameSourceRect, GraphicsUnit.Pixel);
        }
        #endregion
    }
}
