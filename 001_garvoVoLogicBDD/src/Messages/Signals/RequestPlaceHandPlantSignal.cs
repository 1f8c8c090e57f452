/*
 * Serializable signal carrying a game id and a hand index. The constructor copies both values, and
 * the parameterless form leaves Index at zero.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BDD.Messages.Signals
{
    [Serializable]
    public class RequestPlaceHandPlantSignal : garvoVoBaseSignal<RequestPlaceHandPlantSignal>
    {
        public RequestPlaceHandPlantSignal() { }

        public RequestPlaceHandPlantSignal(Guid gameId, int index)
        {
            GameId = gameId;
            Index = index;
        }

        public int Index { get; set; }
    }
}
