using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// marks a queue in which the gifting phase should be skipped
   /// </summary>
    [System.Serializable]
    public class ContinueAction : BDDActionBase
    {
        /// <summary>
        /// Marker; its presence in the queue is what matters.
        /// </summary>
        public ContinueAction()
        {
            Type = ActionType.ContinueAction;
        }
    }
}
