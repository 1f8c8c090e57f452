/*
 * Base for the serializable game actions. The constructor starts Preconditions and FollowUpActions
 * as empty lists rather than null, and the shown subclasses set Type in their own constructors.
 */
using garvoVo.Logic.BDD.Model.Actions;
using garvoVo.Logic.BDD.Model.Preconditions;
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BDD.Model.Actions
{
    [System.Serializable]
    public abstract class BDDActionBase
    {
        public ActionType Type { get; set; }

        public List<PreconditionBase> Preconditions { get; set; }
        public List<BDDActionBase> FollowUpActions{get;set;}

        public BDDActionBase()
        {
            Preconditions = new List<PreconditionBase>();
            FollowUpActions = new List<BDDActionBase>();
        }
    }
}
