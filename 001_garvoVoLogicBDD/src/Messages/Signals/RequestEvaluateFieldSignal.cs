/*
 * Serializable signal carrying a game id and a field index. The constructor stores the fieldindex
 * parameter in FieldIndex without a bounds check.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BDD.Messages.Signals
{
    [Serializable]
    public class RequestEvaluateFieldSignal : garvoVoBaseSignal<RequestEvaluateFieldSignal>
    {
        public RequestEvaluateFieldSignal() { }

        public RequestEvaluateFieldSignal(Guid gameId, int fieldindex)
        {
            GameId = gameId;
            FieldIndex = fieldindex;
        }

        public int FieldIndex { get; set; }
    }
}
