/*
 * Carries a player id and one integer as a serializable game message. ReloadMessageManager routes
 * it to GameLogicController.RequestCompleteInteger.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BDD.Messages.Messages
{
    [Serializable]
    public class RequestCompleteIntegerMessage : garvoVoMessageBase
    {
        public RequestCompleteIntegerMessage()
        {
            MessageType = typeof(RequestCompleteIntegerMessage).ToString();
        }

        /// <summary>
        /// Sets MessageType to the class's full type name, which is the same label the
        /// parameterless constructor gives. PlayerId and Integer are copied as given, with no range
        /// check.
        /// </summary>
        public RequestCompleteIntegerMessage(Guid playerId, int integer)
        {
            MessageType = typeof(RequestCompleteIntegerMessage).ToString();
            PlayerId = playerId;
            Integer = integer;
        }

        public Guid PlayerId { get; set; }

        public int Integer { get; set; }

        public override sealed string MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
