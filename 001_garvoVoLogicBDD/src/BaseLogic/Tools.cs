using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.Tools
{
    /// <summary>
    /// The runtime's seeded random: one seed gives one sequence, on every platform.
    /// </summary>
    [Serializable]
    public class CoreClrRandom : Random
    {
        public CoreClrRandom()
        {
        }

        public CoreClrRandom(int seed) : base(seed)
        {
        }
    }

    /// <summary>
    /// Calls the action of the first Case whose type the object is; an object of no such type is
    /// ignored.
    /// </summary>
    public class TypeSwitch
    {
        readonly List<KeyValuePair<Type, Action<object>>> cases = new List<KeyValuePair<Type, Action<object>>>();

        public TypeSwitch Case<T>(Action<T> action)
        {
            cases.Add(new KeyValuePair<Type, Action<object>>(typeof(T), o => action((T)o)));
            return this;
        }

        public void Switch(object o)
        {
            foreach (var c in cases)
            {
                if (c.Key.IsInstanceOfType(o))
                {
                    c.Value(o);
                    return;
                }
            }
        }
    }
}
