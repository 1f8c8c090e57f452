using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// evaluate all fields with all bohnus sequences the opponent already completed
   /// </summary>
    [System.Serializable]
    public class EvaluateAllBohnusAction : BDDActionBase
    {
        /// <summary>
        /// Carries no data; works on the current state when it runs.
        /// </summary>
        public EvaluateAllBohnusAction()
        {
            Type = ActionType.EvaluateAllBohnus;
        }
    }
}
