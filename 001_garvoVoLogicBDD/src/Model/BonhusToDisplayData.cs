/*
 * Serializable record of one completed bohnus card to show: who completed which card, and at which
 * field and card position of whose field. Game.ValueCopy copies the list of these by reference, so
 * a game and its copies share each record.
 */
using System;

namespace garvoVo.Logic.BDD.Model
{
    [System.Serializable]
    public class BonhusToDisplayData
    {
        public Guid PlayerId { get; set; }
        public int Index { get; set; }
        public BohnusCard BohnusCard { get; set; }
        public int FieldIndex { get; set; }
        public int CardOnFieldIndex { get; set; }
        public Guid FieldPlayerId { get; set; }

        public BonhusToDisplayData()
        {

        }

        /// <summary>
        /// The argument order differs from the property order. fieldplayerid comes before
        /// fieldindex and cardonfieldindex, so check the order when calling.
        /// </summary>
        public BonhusToDisplayData(Guid playerid, int index, BohnusCard bohnusCard, Guid fieldplayerid, int fieldindex, 
            int cardonfieldindex)
        {
            this.PlayerId = playerid;
            this.Index = index;
            this.BohnusCard = bohnusCard;
            this.FieldIndex = fieldindex;
            this.CardOnFieldIndex = cardonfieldindex;
            this.FieldPlayerId = fieldplayerid;
        }
    }
}
