/*
 * Serializable signal that pairs a game id with a boolean. GameId is inherited from
 * garvoVoBaseSignal, and this class adds only the Boolean value.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BDD.Messages.Signals
{
    [Serializable]
    public class RequestCompleteBooleanSignal : garvoVoBaseSignal<RequestCompleteBooleanSignal>
    {
        public RequestCompleteBooleanSignal() { }

        public RequestCompleteBooleanSignal(Guid gameId, bool boolean)
        {
            GameId = gameId;
            Boolean = boolean;
        }

        public Boolean Boolean { get; set; }
    }
}
