/*
 * Builds a new player with three coins and three empty fields. Each field has a bit-sequence entry
 * starting at 0, manual gifting is switched on, and auto-gifting follows a fixed bean order.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.BDD.Model;

namespace garvoVo.Logic.BDD.Controller
{
    public static class PlayerController
    {
        public static Player CreatePlayer(string PlayerName, Guid playerID)
        {
            // An empty id is replaced by a new Guid, so each created player gets a non-empty id.
            if (playerID == Guid.Empty)
            {
                playerID = Guid.NewGuid();
            }
            var player = new Player { 
                Id = playerID, 
                Name = PlayerName, 
                Coins = 3,
                CompletedBohnusCards = new List<BohnusCard>(), 
                BohnusCardsHand = new List<BohnusCard>(),
                Hand = new List<BeanType>(),
                Fields = new List<List<BeanType>>(), 
                FieldBitSequences = new List<uint> {0, 0, 0},
                ManualGifting = true,
                AutoGiftingPrefs = new List<BeanType> { BeanType.GardenBean, BeanType.RedBean, BeanType.BlackEyedBean, BeanType.SoyBean, BeanType.GreenBean, BeanType.StinkBean, BeanType.ChiliBean, BeanType.BlueBean },
                Stats = new Statistics()
            };
            // Three fields are added to match the three entries in FieldBitSequences, so index i
            // refers to the same field in both lists.
            for (var i = 0; i < 3; i++)
            {
                player.Fields.Add(new List<BeanType>());
            }
            return player;
        }
    }
}
