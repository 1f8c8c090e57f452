/*
 * Serializable per-player state: identity, hand, bohnus cards, coins, fields with their bit
 * sequences, and gifting settings. ValueCopy copies a player into fresh lists, and ScorePlayer
 * turns the stored state into a float score.
 */
using garvoVo.BaseLogic.BaseModel;
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BDD.Model
{
	[System.Serializable]
	public class Player : IBasePlayer<Player, Statistics>
	{
        public Guid Id { get; set; }
        public string Name { get; set; }
        public float Score { get; set; }
        public string ImageUrl { get; set; }
        public bool IsAI { get; set; }
	    public bool DroppedOut { get; set; }
        public Statistics Stats { get; set; }
	    public List<BeanType> Hand { get; set; }
	    public List<BohnusCard> BohnusCardsHand { get; set; }
	    public int Coins { get; set; }
	    public List<BohnusCard> CompletedBohnusCards { get; set; }
	    public List<List<BeanType>> Fields { get; set; }
	    public List<uint> FieldBitSequences { get; set; }
	    public bool ManualGifting { get; set; }
	    public List<BeanType> AutoGiftingPrefs { get; set; }

	    public Player()
	    {
	        
	    }

        /// <summary>
        /// Builds a new Player by copying the given one. Every list on the source must be non-null,
        /// or the list copies throw.
        /// </summary>
        public Player(Player player)
	    {
	        player.ValueCopy(this);
	    }

        public void ValueCopy(Player copy)
	    {
	        copy.Id = this.Id;
	        copy.Name = this.Name;
	        copy.Score = this.Score;
	        copy.ImageUrl = this.ImageUrl;
	        copy.IsAI = this.IsAI;
	        copy.DroppedOut = this.DroppedOut;
	        // Stats is not copied. The target always gets a new, zeroed Statistics.
	        copy.Stats = new Statistics();
	        copy.Hand = new List<BeanType>(this.Hand);
	        copy.BohnusCardsHand = new List<BohnusCard>(this.BohnusCardsHand);
	        copy.Coins = this.Coins;
	        copy.CompletedBohnusCards = new List<BohnusCard>(this.CompletedBohnusCards);
	        // Each field is copied into its own list, so planting on the copy does not change this
	        // player's fields.
	        copy.Fields = new List<List<BeanType>>();
           foreach (List<BeanType> field in this.Fields)
	            copy.Fields.Add(new List<BeanType>(field));
	        copy.FieldBitSequences = new List<uint>(this.FieldBitSequences);
	        copy.ManualGifting = this.ManualGifting;
	        copy.AutoGiftingPrefs = new List<BeanType>(this.AutoGiftingPrefs);

	    }

	    /// <summary>
	    /// The score is Coins plus, for each completed bohnus card, Value/100 plus 1. For example,
	    /// 5 coins and cards worth 150 and 50 give 5 + 2.5 + 1 + 1.5 + 1 = 11.
	    /// </summary>
	    public float ScorePlayer()
	    {
            //score penalty because of dropping
	        if (DroppedOut)
	        {
	            // A dropped-out player scores -1 no matter what coins or cards they hold, which
	            // keeps them below any player whose score is not negative.
	            return -1f;
	        }
	        float score = this.Coins;
	        foreach (BohnusCard card in CompletedBohnusCards)
	        {
	            //bohnuscard is in 100 th of a coin
	            score +=  card.Value / 100f;
	            //bonus for having completed a card -> slightly higher victory points
	            score++;
	        }

	        return score;
	    }
    }
}
