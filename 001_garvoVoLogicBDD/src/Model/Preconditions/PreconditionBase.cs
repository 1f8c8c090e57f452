/*
 * Base for preconditions: a type tag and an Unblocked flag, both settable.
 */
using System;

namespace garvoVo.Logic.BDD.Model.Preconditions
{
    [System.Serializable]
    public abstract class PreconditionBase
    {
        public PreconditionType Type { get; set; }

        public bool Unblocked { get; set; }
    }
}
