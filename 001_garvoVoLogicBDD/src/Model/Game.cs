/*
 * Serializable whole-game state: players keyed by id, bean and bohnus decks and discards, gift
 * state, the current phase, and an ActiveRoundDescription for the pending action. Its core is
 * ValueCopy, which writes this game's state into another Game. It copies most collections into
 * fresh lists and shares a few references, and the copy constructor uses it to build a snapshot of
 * a game.
 */
using garvoVo.BaseLogic.BaseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.BDD.Model.Actions;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.BDD.Model
{
	[System.Serializable]
	public class Game : IBaseGame<Game, Player, Statistics>
	{
        public Guid TIdPre { get; set; }
        public Guid TIdPost { get; set; }

        public CoreClrRandom Random { get; set; }

        public MetaGameInfos MetaGameInfos { get; set; }
        public NetworkGameInfos NetworkGameInfos { get; set; }
        public Guid Id { get; set; }
        public List<TurnStep> TurnSteps { get; set; }
        public Guid CurrentPlayer { get; set; }
	    public Guid PlayerOneID { get; set; }
        public Guid PlayerTwoID { get; set; }
        public List<Guid> PlayerGuidsSorted { get; set; }

	    /// <summary>
	    /// Set to true by ValueCopy on the target, so any Game filled from another reports true.
	    /// </summary>
	    public bool Copy { get; set; }

	    public void StripGameForSending()
	    {
	    }

	    /// <summary>
	    /// Returns a new list, so adding to or removing from it leaves TurnSteps unchanged. The
	    /// TurnStep objects inside are the same ones.
	    /// </summary>
	    public List<TurnStep> GetAllTurnSteps()
	    {
            List<TurnStep> res = new List<TurnStep>();
            res.AddRange(this.TurnSteps);
            return res;
        }

	    /// <summary>
	    /// Builds a fresh dictionary on every call that holds the same Player objects, typed as
	    /// IBasePlayerBase. Players must not be null.
	    /// </summary>
	    public Dictionary<Guid, IBasePlayerBase> BasePlayersDict()
	    {
            return Players.ToDictionary(pair => pair.Key, pair => (IBasePlayerBase) pair.Value);
	    }

	    public Game PreviousState { get; set; }
	    public Dictionary<Guid, Player> Players { get; set; }
        //card game specific part 
        public List<BeanType> BeanCardDeck { get; set; }
	    public List<BeanType> BeanCardDiscard { get; set; }
	    public List<BohnusCard> BohnusCardDeck { get; set; }
	    public List<BohnusCard> BohnusCardDiscard { get; set; }
	    public List<BeanType> Gifts { get; set; }
	    public List<GiftCard> GiftCards { get; set; }
	    public BeanType CurrentGiftCard { get; set; }
	    public List<BeanCard> BeanCardTemplates { get; set; }
	    public GamePhase GamePhase { get; set; }
	    public ActiveRoundDescription RoundDescription { get; set; }
	    public int CardsPlanted { get; set; }

	    public Dictionary<Guid, List<BeanType>> GiftsToPlace { get; set; }
	    public List<Guid> PlayerOrder { get; set; }
	    public Guid TurnPlayer { get; set; }
	    public bool DiscardedGift { get; set; }
	    public bool FirstGiftDiscardable { get; set; }
        public bool WaitingForEndTurn { get; set; }
        public List<BonhusToDisplayData> BohnusToDisplay { get; set; }
        public int RandomSeed { get; set; }

        public Game()
        {
            
        }

        /// <summary>
        /// A new Game has null Players, RoundDescription and MetaGameInfos, and ValueCopy creates
        /// all three, so this constructor needs no setup. The source's lists must be non-null,
        /// because new List&lt;T&gt;(null) throws ArgumentNullException.
        /// </summary>
        public Game(Game game)
        {
            game.ValueCopy(this);
        }

        /// <summary>
        /// PreviousState, NetworkGameInfos, PlayerOrder, RandomSeed, TIdPre and TIdPost are not
        /// written, so the target keeps whatever values it already had.
        /// </summary>
        public void ValueCopy(Game gameCopy)
        {
            gameCopy.Copy = true;
			gameCopy.CurrentPlayer = this.CurrentPlayer;
			gameCopy.PlayerGuidsSorted = new List<Guid> (this.PlayerGuidsSorted);

			if (gameCopy.Players == null)
			{
			    gameCopy.Players= new Dictionary<Guid, Player>();
			}
			// Players already in the target are overwritten in place, and missing ones are added.
			// Target entries whose key is absent from this game stay in the target.
			foreach (var pKV in this.Players)
			{
                if (gameCopy.Players.ContainsKey(pKV.Key))
			    {
			        pKV.Value.ValueCopy(gameCopy.Players[pKV.Key]);
			    }
			    else
			    {
			        gameCopy.Players[pKV.Key] = new Player(pKV.Value);
			    }
			}

			if (gameCopy.RoundDescription == null)
			{
			    gameCopy.RoundDescription = new ActiveRoundDescription();
			}
            this.RoundDescription.ValueCopy(gameCopy.RoundDescription);
		    gameCopy.GamePhase = this.GamePhase;
			gameCopy.Id = this.Id;
			// TurnSteps is shared, not copied, so a step added through either game appears in
			// both.
			gameCopy.TurnSteps = this.TurnSteps;
			// Random is the same generator object, so a draw from either game advances the
			// sequence for both.
			gameCopy.Random = this.Random;
			if (gameCopy.MetaGameInfos == null)
			{
				gameCopy.MetaGameInfos = new MetaGameInfos();
			}
			// The target keeps a MetaGameInfos of its own, so changing it leaves this game's alone.
			this.MetaGameInfos.ValueCopy(gameCopy.MetaGameInfos);
			gameCopy.PlayerOneID = this.PlayerOneID;
			gameCopy.PlayerTwoID = this.PlayerTwoID;

		    gameCopy.BeanCardDeck = new List<BeanType>(this.BeanCardDeck);
		    gameCopy.BeanCardDiscard = new List<BeanType>(this.BeanCardDiscard);
		    gameCopy.BohnusToDisplay = new List<BonhusToDisplayData>(this.BohnusToDisplay);
		    gameCopy.BohnusCardDeck = new List<BohnusCard>(this.BohnusCardDeck);
            gameCopy.BohnusCardDiscard = new List<BohnusCard>(this.BohnusCardDiscard);
            gameCopy.Gifts = new List<BeanType>(this.Gifts);
            // Each GiftCard is cloned through its copy constructor, so changing an offer in the
            // copy leaves this game's offer unchanged.
            gameCopy.GiftCards = new List<GiftCard>();
		    foreach (GiftCard g in this.GiftCards)
		    {
		        gameCopy.GiftCards.Add(new GiftCard(g));
		    }
            gameCopy.CurrentGiftCard = this.CurrentGiftCard;
            // This is a new list that holds the same BeanCard objects, so editing a template's
            // fields affects both games.
            gameCopy.BeanCardTemplates = new List<BeanCard>(this.BeanCardTemplates);
            gameCopy.CardsPlanted = this.CardsPlanted;
            // Each player's pending gifts get their own list. For example, {A: [x, y]} becomes a
            // new dictionary with a new [x, y] list.
            gameCopy.GiftsToPlace = new Dictionary<Guid, List<BeanType>>();
		    foreach (var kv in this.GiftsToPlace)
		    {
                gameCopy.GiftsToPlace[kv.Key] = new List<BeanType>(kv.Value);
		    }
		    gameCopy.TurnPlayer = this.TurnPlayer;
            gameCopy.DiscardedGift = this.DiscardedGift;
            gameCopy.FirstGiftDiscardable = this.FirstGiftDiscardable;
            gameCopy.WaitingForEndTurn = this.WaitingForEndTurn;
        }
    }
}
