/*
 * Carries a player id and a field index as a serializable game message. ReloadMessageManager
 * routes it to GameLogicController.RequestEvaluateField.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BDD.Messages.Messages
{
    [Serializable]
    public class RequestEvaluateFieldMessage : garvoVoMessageBase
    {
        public RequestEvaluateFieldMessage()
        {
            MessageType = typeof(RequestEvaluateFieldMessage).ToString();
        }

        public RequestEvaluateFieldMessage(Guid playerId, int fieldIndex)
        {
            MessageType = typeof(RequestEvaluateFieldMessage).ToString();
            PlayerId = playerId;
            FieldIndex = fieldIndex;
        }

        public Guid PlayerId { get; set; }

        /// <summary>
        /// The index is passed through unchanged. This class does no bounds check and accepts
        /// negative values.
        /// </summary>
        public int FieldIndex { get; set; }

        public override sealed string MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
