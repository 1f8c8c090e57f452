// Stand-in for the Promises library (Promises namespace): Promise<TDone, TFail>, a promise that
// carries a value on success (server replies, profile pictures), and its Deferred<TDone, TFail>.
using System;

namespace Promises
{
    public class Promise<TDone, TFail>
    {
        internal readonly Settlement<TDone, TFail> settlement = new Settlement<TDone, TFail>();

        protected Promise()
        {
        }

        public bool IsResolved { get { return settlement.IsResolved; } }

        public Promise<TDone, TFail> Done(Action<TDone> callback)
        {
            settlement.OnDone(callback);
            return this;
        }

        public Promise<TDone, TFail> Done(Action callback)
        {
            if (callback != null) settlement.OnDone(v => callback());
            return this;
        }

        public Promise<TDone, TFail> Fail(Action<TFail> callback)
        {
            settlement.OnFail(callback);
            return this;
        }

        public Promise<TDone, TFail> Fail(Action callback)
        {
            if (callback != null) settlement.OnFail(r => callback());
            return this;
        }
    }

    public class Deferred<TDone, TFail> : Promise<TDone, TFail>
    {
        public Promise<TDone, TFail> Promise()
        {
            return this;
        }

        public void Resolve(TDone value)
        {
            settlement.Resolve(value);
        }

        public void Reject(TFail reason)
        {
            settlement.Reject(reason);
        }

        public void Reject()
        {
            settlement.Reject(default(TFail));
        }
    }
}
