/*
 * Serializable signal that pairs a game id with one integer. GameId is inherited from
 * garvoVoBaseSignal, and Integer is stored without any range check.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BDD.Messages.Signals
{
    [Serializable]
    public class RequestCompleteIntegerSignal : garvoVoBaseSignal<RequestCompleteIntegerSignal>
    {
        public RequestCompleteIntegerSignal() { }

        public RequestCompleteIntegerSignal(Guid gameId, int integer)
        {
            GameId = gameId;
            Integer = integer;
        }

        public int Integer { get; set; }
    }
}
