/*
 * Serializable message whose only data is a player id. ReloadMessageManager sends it to
 * GameLogicController.RequestEndTurn, the same path it uses for NotifyEndTurnMessage.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BDD.Messages.Messages
{
    [Serializable]
    public class RequestEndTurnMessage : garvoVoMessageBase
    {
        public RequestEndTurnMessage()
        {
            MessageType = typeof(RequestEndTurnMessage).ToString();
        }

        /// <summary>
        /// This constructor sets only MessageType and PlayerId; it does not assign GameId or
        /// MessageID.
        /// </summary>
        public RequestEndTurnMessage(Guid playerId)
        {
            MessageType = typeof(RequestEndTurnMessage).ToString();
            PlayerId = playerId;
        }

        public Guid PlayerId { get; set; }
        public override sealed string MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
