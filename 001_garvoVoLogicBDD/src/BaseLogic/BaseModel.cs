using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// What every game of the maker's base logic has: its id and its meta data.
    /// </summary>
    public interface IBaseGameBase
    {
        Guid Id { get; set; }
        MetaGameInfos MetaGameInfos { get; set; }
    }

    public interface IBaseGame<TGame, TPlayer, TStats> : IBaseGameBase
        where TPlayer : IBasePlayer<TPlayer, TStats>
        where TStats : IGameStatistics
    {
        Dictionary<Guid, TPlayer> Players { get; set; }
    }

    public interface IBasePlayerBase
    {
        Guid Id { get; set; }
    }

    public interface IBasePlayer<TPlayer, TStats> : IBasePlayerBase
        where TStats : IGameStatistics
    {
        TStats Stats { get; set; }
    }

    public interface IGameStatistics
    {
        IGameStatistics Combine(IGameStatistics first, IGameStatistics second);
    }

    public interface IAdditionalGameData
    {
    }

    [Serializable]
    public class EmptyAdditionalGameData : IAdditionalGameData
    {
    }

    public enum GameType
    {
        BDD,
        BDD_BLANK_MENU,
        BeanDozer,
        QuantumBeanDozer,
        BeanDozerMatchmaking,
        TWOPLAYERSAMEDEVICE,
        MULTIPLAYER_COOP_4
    }

    /// <summary>
    /// Game data that every game type shares: type, dates, turn timing and the result.
    /// </summary>
    [Serializable]
    public class MetaGameInfos
    {
        public GameType GameType { get; set; }
        public DateTime GameStartDate { get; set; }
        public DateTime GameEndDate { get; set; }
        public DateTime NextTurnDueTime { get; set; }
        public TimeSpan TimeForTurn { get; set; }
        public bool GameEnded { get; set; }
        public Guid WinnerId { get; set; }
        public Dictionary<Guid, int> PlayerIdRankDictionary { get; set; }

        public void ValueCopy(MetaGameInfos copy)
        {
            copy.GameType = this.GameType;
            copy.GameStartDate = this.GameStartDate;
            copy.GameEndDate = this.GameEndDate;
            copy.NextTurnDueTime = this.NextTurnDueTime;
            copy.TimeForTurn = this.TimeForTurn;
            copy.GameEnded = this.GameEnded;
            copy.WinnerId = this.WinnerId;
            copy.PlayerIdRankDictionary = this.PlayerIdRankDictionary == null ? null : new Dictionary<Guid, int>(this.PlayerIdRankDictionary);
        }
    }

    [Serializable]
    public class NetworkGameInfos
    {
    }

    [Serializable]
    public class TurnStep
    {
    }
}
