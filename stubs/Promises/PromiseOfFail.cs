// Stand-in for the Promises library (Promises namespace): Promise<TFail>, a promise whose type
// argument is the failure type (Promise<Exception>), and its Deferred<TFail>.
using System;

namespace Promises
{
    public class Promise<TFail>
    {
        internal readonly Settlement<object, TFail> settlement = new Settlement<object, TFail>();

        protected Promise()
        {
        }

        public bool IsResolved { get { return settlement.IsResolved; } }

        public Promise<TFail> Done(Action callback)
        {
            if (callback != null) settlement.OnDone(v => callback());
            return this;
        }

        public Promise<TFail> Fail(Action callback)
        {
            if (callback != null) settlement.OnFail(r => callback());
            return this;
        }

        public Promise<TFail> Fail(Action<TFail> callback)
        {
            settlement.OnFail(callback);
            return this;
        }
    }

    public class Deferred<TFail> : Promise<TFail>
    {
        public Promise<TFail> Promise()
        {
            return this;
        }

        public void Resolve()
        {
            settlement.Resolve(null);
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
