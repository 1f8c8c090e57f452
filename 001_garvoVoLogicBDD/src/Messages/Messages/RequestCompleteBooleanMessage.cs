/*
 * Carries a player id and a true/false answer as a serializable game message.
 * ReloadMessageManager's type switch routes it to GameLogicController.RequestCompleteBoolean.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BDD.Messages.Messages
{
    [Serializable]
    public class RequestCompleteBooleanMessage : garvoVoMessageBase
    {
        /// <summary>
        /// The parameterless constructor still sets MessageType to the class's full type name, so
        /// an instance filled in property by property is labelled the same as one built with
        /// arguments.
        /// </summary>
        public RequestCompleteBooleanMessage()
        {
            MessageType = typeof(RequestCompleteBooleanMessage).ToString();
        }

        public RequestCompleteBooleanMessage(Guid playerId, bool boolean)
        {
            MessageType = typeof(RequestCompleteBooleanMessage).ToString();
            PlayerId = playerId;
            Boolean = boolean;
        }

        public Guid PlayerId { get; set; }

        public bool Boolean { get; set; }

        public override sealed string MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
