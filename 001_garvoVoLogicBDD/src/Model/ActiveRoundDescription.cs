/*
 * Holds the pending step of a round: whose move it is, the action waiting to be completed, the
 * queued actions, and reply values of several kinds. ValueCopy writes all of these into another
 * instance.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.BDD.Model.Actions;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.BDD.Model
{
    public class ActiveRoundDescription
    {
        public Guid CurrentPlayerID { get;set; }
        public BDDActionBase ActionToComplete { get; set; }
        public List<BDDActionBase> EnqueuedActions { get;set; }
        public ReplyType ReplyType { get; set; }
        public int IntegerReply { get; set; }
        public int Integer2Reply { get; set; }
        public bool BoolReply { get; set; }

        public ActiveRoundDescription()
        {
            EnqueuedActions = new List<BDDActionBase>();
        }


        /// <summary>
        /// Resets only the player, the pending action and the queue, in place. ReplyType,
        /// IntegerReply, Integer2Reply and BoolReply keep their values.
        /// </summary>
        public void Clear()
        {
            CurrentPlayerID = Guid.Empty;
            ActionToComplete = null;
            EnqueuedActions.Clear();
        }

        /// <summary>
        /// The copy gets its own queue list but holds the same action objects, and ActionToComplete
        /// is the same reference.
        /// </summary>
        public void ValueCopy(ActiveRoundDescription copy)
        {
            copy.CurrentPlayerID = this.CurrentPlayerID;
            copy.ActionToComplete = this.ActionToComplete;
            copy.EnqueuedActions = new List<BDDActionBase>(this.EnqueuedActions);
            copy.ReplyType = this.ReplyType;
            copy.IntegerReply = this.IntegerReply;
            copy.Integer2Reply = this.Integer2Reply;
            copy.BoolReply = this.BoolReply;
        }
    }
}
