using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.Base.garvoVoMessaging
{
    /// <summary>
    /// A recorded game message: its type name, the game it belongs to and its own id.
    /// </summary>
    [Serializable]
    public abstract class garvoVoMessageBase
    {
        public abstract string MessageType { get; set; }
        public abstract Guid GameId { get; set; }
        public abstract Guid MessageID { get; set; }
        public abstract string MessageAsText();
    }
}

namespace garvoVo.BaseLogic.garvoVoMessaging
{
    /// <summary>
    /// A signal a client sends to the game server.
    /// </summary>
    public interface IddNetSignal
    {
        Guid GameId { get; set; }
    }
}

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    [Serializable]
    public class garvoVoBaseSignal<T> : IddNetSignal
    {
        public Guid GameId { get; set; }
    }
}

namespace garvoVo.BaseLogic.garvoVoMessaging.Messages
{
    /// <summary>
    /// The server's notice that the AI took a player's moves over.
    /// </summary>
    [Serializable]
    public class NotifyAiTakeOverMessage : garvoVoMessageBase
    {
        public NotifyAiTakeOverMessage()
        {
            MessageType = typeof(NotifyAiTakeOverMessage).ToString();
        }

        public Guid PlayerId { get; set; }
        public override string MessageType { get; set; }
        public override Guid GameId { get; set; }
        public override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The server's notice that a player ended the turn.
    /// </summary>
    [Serializable]
    public class NotifyEndTurnMessage : garvoVoMessageBase
    {
        public NotifyEndTurnMessage()
        {
            MessageType = typeof(NotifyEndTurnMessage).ToString();
        }

        public Guid PlayerId { get; set; }
        public override string MessageType { get; set; }
        public override Guid GameId { get; set; }
        public override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The server's notice that a player surrendered.
    /// </summary>
    [Serializable]
    public class NotifySurrenderActionStreamMessage : garvoVoMessageBase
    {
        public NotifySurrenderActionStreamMessage()
        {
            MessageType = typeof(NotifySurrenderActionStreamMessage).ToString();
        }

        public Guid SurrenderId { get; set; }
        public override string MessageType { get; set; }
        public override Guid GameId { get; set; }
        public override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}

namespace garvoVo.Logic.BDD.AI
{
    /// <summary>
    /// An AI that the server runs for a player.
    /// </summary>
    public interface IBaseAi
    {
    }
}
