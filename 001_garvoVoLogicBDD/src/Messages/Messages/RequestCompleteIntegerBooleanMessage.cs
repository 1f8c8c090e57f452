/*
 * Carries a player id, an integer and a boolean as a serializable game message.
 * ReloadMessageManager routes it to GameLogicController.RequestCompleteIntegerBoolean with the
 * same values in the same order.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BDD.Messages.Messages
{
    [Serializable]
    public class RequestCompleteIntegerBooleanMessage : garvoVoMessageBase
    {
        public RequestCompleteIntegerBooleanMessage()
        {
            MessageType = typeof(RequestCompleteIntegerBooleanMessage).ToString();
        }

        public RequestCompleteIntegerBooleanMessage(Guid playerId, int integer, bool boolean)
        {
            MessageType = typeof(RequestCompleteIntegerBooleanMessage).ToString();
            PlayerId = playerId;
            Integer = integer;
            Boolean = boolean;
        }

        public Guid PlayerId { get; set; }

        public int Integer { get; set; }

        public bool Boolean { get; set; }

        /// <summary>
        /// Sealed overrides stop subclasses from redefining these base members. Both constructors
        /// assign MessageType, so it always holds the full type name once construction ends.
        /// </summary>
        public override sealed string MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
