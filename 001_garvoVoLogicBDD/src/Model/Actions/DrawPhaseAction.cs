using System;
using System.Linq;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// starts the round, in which two bean cards will be drawn from the bean deck and the active player receives them
   /// </summary>
    [System.Serializable]
    public class DrawPhaseAction : BDDActionBase
    {
        /// <summary>
        /// Marker; the drawn cards come from BeanCardDeck.
        /// </summary>
        public DrawPhaseAction()
        {
            Type = ActionType.DrawPhase;
        }
    }
}
