using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// Queue for endTurn, so the user can evaluate and complete as many fields and as much bohnus as possible before ending the round
   /// </summary>
    [System.Serializable]
    public class OptionalAction : BDDActionBase
    {
        /// <summary>
        /// Carries no data; it only marks a point in the queue.
        /// </summary>
        public OptionalAction()
        {
            Type = ActionType.Optional;
        }
    }
}
