using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
    /// <summary>
    /// Draw a bohnus card, to watch (need to draw one on the beginning of each round)
    /// </summary>
    [System.Serializable]
    public class DrawBohnusAction : BDDActionBase
    {
        /// <summary>
        /// Marker; the card comes from BohnusCardDeck.
        /// </summary>
        public DrawBohnusAction()
        {
            Type = ActionType.DrawBohnus;
        }
    }
}
