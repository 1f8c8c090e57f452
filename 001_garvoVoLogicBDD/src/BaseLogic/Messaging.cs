using System;
using System.Collections.Generic;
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

    /// <summary>
    /// Ends a turn on the server: the choices made during the turn travel with it, in order.
    /// </summary>
    [Serializable]
    public class EndTurnSignal : garvoVoBaseSignal<EndTurnSignal>
    {
        public List<IddNetSignal> Signals { get; set; }
    }

    /// <summary>
    /// A signal that names one thing by its id (a game, mostly).
    /// </summary>
    [Serializable]
    public class GuidSignal : garvoVoBaseSignal<GuidSignal>
    {
        public GuidSignal()
        {
        }

        public GuidSignal(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; set; }
    }
}

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Games
{
    /// <summary>
    /// Asks the server for the game GameId.
    /// </summary>
    [Serializable]
    public class GameSignal : garvoVoBaseSignal<GameSignal>
    {
    }
}

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat
{
    [Serializable]
    public class ChatMessage
    {
        public Guid Sender { get; set; }
        public string Message { get; set; }
    }

    [Serializable]
    public class ChatThread
    {
        public List<ChatMessage> ChatMessages { get; set; }
    }

    /// <summary>
    /// The server's answer with a game's chat, oldest message first.
    /// </summary>
    [Serializable]
    public class ChatThreadSignal : garvoVoBaseSignal<ChatThreadSignal>
    {
        public ChatThread ChatThread { get; set; }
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
    /// The server's notice that a game ended because a turn ran out of time; WinnerId is the
    /// winner's seat (index into PlayerGuidsSorted).
    /// </summary>
    [Serializable]
    public class NotifyEndGameBecauseOfTimeOutStreamMessage : garvoVoMessageBase
    {
        public NotifyEndGameBecauseOfTimeOutStreamMessage()
        {
            MessageType = typeof(NotifyEndGameBecauseOfTimeOutStreamMessage).ToString();
        }

        public int WinnerId { get; set; }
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
