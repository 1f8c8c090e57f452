// Stand-in for the Promises library (Promises namespace): the plain promise and its Deferred.
// Only one single-delegate Done overload, Done(Action), so `delegate { ... }` stays unambiguous.
using System;

namespace Promises
{
    public class Promise
    {
        internal readonly Settlement<object, object> settlement = new Settlement<object, object>();

        protected Promise()
        {
        }

        public bool IsResolved { get { return settlement.IsResolved; } }

        public Promise Done(Action callback)
        {
            if (callback != null) settlement.OnDone(v => callback());
            return this;
        }

        public Promise Fail(Action callback)
        {
            if (callback != null) settlement.OnFail(r => callback());
            return this;
        }
    }

    public class Deferred : Promise
    {
        public Promise Promise()
        {
            return this;
        }

        public void Resolve()
        {
            settlement.Resolve(null);
        }

        public void Reject()
        {
            settlement.Reject(null);
        }
    }
}
