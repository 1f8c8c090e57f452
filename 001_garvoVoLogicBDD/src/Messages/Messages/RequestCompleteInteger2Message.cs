/*
 * Carries a player id and two integers as a serializable game message. ReloadMessageManager routes
 * it to GameLogicController.RequestCompleteInteger2, passing Integer and then Integer2 in that
 * order.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BDD.Messages.Messages
{
    [Serializable]
    public class RequestCompleteInteger2Message : garvoVoMessageBase
    {
        public RequestCompleteInteger2Message()
        {
            MessageType = typeof(RequestCompleteInteger2Message).ToString();
        }

        /// <summary>
        /// Sets MessageType to the namespace-qualified class name before copying the arguments; for
        /// example, it becomes
        /// "garvoVo.Logic.BDD.Messages.Messages.RequestCompleteInteger2Message".
        /// </summary>
        public RequestCompleteInteger2Message(Guid playerId, int integer,int integer2)
        {
            MessageType = typeof(RequestCompleteInteger2Message).ToString();
            PlayerId = playerId;
            Integer = integer;
            Integer2 = integer2;
        }

        public Guid PlayerId { get; set; }

        public int Integer { get; set; }

        public int Integer2 { get; set; }

        public override sealed string MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
