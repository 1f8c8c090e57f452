using System;
using System.Linq;

namespace garvoVo.Logic.BDD.Model.Actions
{
  /// <summary>
  /// Draw a bean from one of the two endgame bohnus
  /// </summary>
    [System.Serializable]
    public class DrawBeanAction : BDDActionBase
    {
        /// <summary>
        /// Carries no data; the source is chosen by a later reply.
        /// </summary>
        public DrawBeanAction()
        {
            Type = ActionType.DrawBean;
        }
    }
}
