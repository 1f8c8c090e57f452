/*
 * Serializable gift offer: a bean type and the id of the player it is offered to. The copy
 * constructor copies both fields and is used by Game.ValueCopy.
 */
using System;

namespace garvoVo.Logic.BDD.Model
{
    [System.Serializable]
    public class GiftCard
    {
        public BeanType BeanType { get; set; }
        public Guid OfferReceiver { get; set; }

        public GiftCard()
        {
            
        }

        public GiftCard(GiftCard copy)
        {
            this.BeanType = copy.BeanType;
            this.OfferReceiver = copy.OfferReceiver;
        }
    }
}
