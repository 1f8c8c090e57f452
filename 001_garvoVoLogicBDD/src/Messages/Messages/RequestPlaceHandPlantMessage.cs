/*
 * Carries a player id and a hand index as a serializable game message. ReloadMessageManager routes
 * it to GameLogicController.RequestPlantCard, where Index becomes the last argument.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BDD.Messages.Messages
{
    [Serializable]
    public class RequestPlaceHandPlantMessage : garvoVoMessageBase
    {
        /// <summary>
        /// The parameterless form fills in only MessageType. PlayerId and Index keep their defaults
        /// until a caller sets them.
        /// </summary>
        public RequestPlaceHandPlantMessage()
        {
            MessageType = typeof(RequestPlaceHandPlantMessage).ToString();
        }

        public RequestPlaceHandPlantMessage(Guid playerId, int index)
        {
            MessageType = typeof(RequestPlaceHandPlantMessage).ToString();
            PlayerId = playerId;
            Index = index;
        }

        public Guid PlayerId { get; set; }
        public int Index { get; set; }

        public override sealed string MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
