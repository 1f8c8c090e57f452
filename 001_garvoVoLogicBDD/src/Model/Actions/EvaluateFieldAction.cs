using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   /// <summary>
   /// at least one turn per round a field can be evaluated and the collected the corresponding card (leaving the detail cards on the field)
   /// </summary>
    [System.Serializable]
    public class EvaluateFieldAction : BDDActionBase
    {
        /// <summary>
        /// Index into the acting player's Fields.
        /// </summary>
        public int FieldIndex { get; set; }

        public EvaluateFieldAction()
        {
            Type = ActionType.EvaluateField;
        }
    }
}
