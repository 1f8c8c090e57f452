// Stand-in for the Promises library (Promises namespace): the shared state behind every promise kind.
// Single-threaded. Settles once (first Resolve or Reject wins, later ones are ignored); handlers run
// once, in registration order; a handler added after settling runs at once if it matches the outcome.
using System;
using System.Collections.Generic;

namespace Promises
{
    internal sealed class Settlement<TDone, TFail>
    {
        private enum State { Pending, Resolved, Rejected }

        private State state = State.Pending;
        private TDone value;
        private TFail reason;
        private List<Action<TDone>> doneHandlers = new List<Action<TDone>>();
        private List<Action<TFail>> failHandlers = new List<Action<TFail>>();

        public bool IsResolved { get { return state == State.Resolved; } }

        public void OnDone(Action<TDone> handler)
        {
            if (handler == null) return;
            if (state == State.Pending) doneHandlers.Add(handler);
            else if (state == State.Resolved) handler(value);
        }

        public void OnFail(Action<TFail> handler)
        {
            if (handler == null) return;
            if (state == State.Pending) failHandlers.Add(handler);
            else if (state == State.Rejected) handler(reason);
        }

        public void Resolve(TDone doneValue)
        {
            if (state != State.Pending) return;
            state = State.Resolved;
            value = doneValue;
            var handlers = doneHandlers;
            Clear();
            foreach (var handler in handlers) handler(doneValue);
        }

        public void Reject(TFail failReason)
        {
            if (state != State.Pending) return;
            state = State.Rejected;
            reason = failReason;
            var handlers = failHandlers;
            Clear();
            foreach (var handler in handlers) handler(failReason);
        }

        private void Clear()
        {
            doneHandlers = null;
            failHandlers = null;
        }
    }
}
