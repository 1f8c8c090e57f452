/*
 * Serializable signal carrying a game id, an integer and a boolean. The parameterless constructor
 * leaves every value at its default, so the properties must be set afterwards.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BDD.Messages.Signals
{
    [Serializable]
    public class RequestCompleteIntegerBooleanSignal : garvoVoBaseSignal<RequestCompleteIntegerBooleanSignal>
    {
        public RequestCompleteIntegerBooleanSignal() { }

        public RequestCompleteIntegerBooleanSignal(Guid gameId, int integer,bool boolean)
        {
            GameId = gameId;
            Integer = integer;
            Boolean = boolean;
        }

        public int Integer { get; set; }

        public bool Boolean { get; set; }
    }
}
