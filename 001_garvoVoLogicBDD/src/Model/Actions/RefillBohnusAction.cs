using System;
using System.Linq;

namespace garvoVo.Logic.BDD.Model.Actions
{
  /// <summary>
  /// refills bohnus cards from bohnus deck until the pile has two cards
  /// </summary>
    [System.Serializable]
    public class RefillBohnusAction : BDDActionBase
    {
        /// <summary>
        /// Carries no data; cards come from the bohnus deck.
        /// </summary>
        public RefillBohnusAction()
        {
            Type = ActionType.RefillBohnus;
        }
    }
}
