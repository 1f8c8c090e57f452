/*
 * Serializable signal whose only data is the game id, which its constructor writes into the
 * inherited GameId property.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BDD.Messages.Signals
{
    [Serializable]
    public class RequestEndTurnSignal : garvoVoBaseSignal<RequestEndTurnSignal>
    {
        public RequestEndTurnSignal() { }

        public RequestEndTurnSignal(Guid gameId)
        {
            GameId = gameId;
        }
    }
}
