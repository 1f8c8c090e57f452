using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
    /// <summary>
    /// grant bohnus to the player who first completes one of the bohnus cards 
    /// </summary>
    [System.Serializable]
    public class GrantBohnusAction : BDDActionBase
    {
        /// <summary>
        /// Carries no data; the receiver is found from the game state.
        /// </summary>
        public GrantBohnusAction()
        {
            Type = ActionType.GrantBohnus;
        }
    }
}
