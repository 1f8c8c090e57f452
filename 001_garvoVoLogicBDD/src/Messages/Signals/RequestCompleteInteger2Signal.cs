/*
 * Serializable signal carrying a game id and two integers. The constructor stores them in order as
 * GameId, Integer and Integer2, and the parameterless one leaves all three at their defaults.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BDD.Messages.Signals
{
    [Serializable]
    public class RequestCompleteInteger2Signal : garvoVoBaseSignal<RequestCompleteInteger2Signal>
    {
        public RequestCompleteInteger2Signal() { }

        public RequestCompleteInteger2Signal(Guid gameId, int integer,int integer2)
        {
            GameId = gameId;
            Integer = integer;
            Integer2 = integer2;
        }

        public int Integer { get; set; }

        public int Integer2 { get; set; }
    }
}
