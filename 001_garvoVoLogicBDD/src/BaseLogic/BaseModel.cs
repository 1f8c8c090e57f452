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
        NetworkGameInfos NetworkGameInfos { get; set; }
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

    /// <summary>
    /// What the server keeps about a network game: the data it was created from, its recorded
    /// messages (a reload replays them) and the players' rating changes once it ended (null
    /// before).
    /// </summary>
    [Serializable]
    public class NetworkGameInfos
    {
        public IAdditionalGameData AdditionalGameData { get; set; }
        public List<garvoVo.Logic.Base.garvoVoMessaging.garvoVoMessageBase> GameMessages { get; set; }
        public IEnumerable<garvoVo.BaseLogic.Mechanics.ELO_Rating.EloMatchResult> EloMatchResults { get; set; }
    }

    [Serializable]
    public class ReplayPlayerInfo
    {
        public string Name { get; set; }
        public string ProfilePic { get; set; }
    }

    /// <summary>
    /// A finished game as kept for replays: the players in seat order, the data the game was
    /// created from and its recorded messages.
    /// </summary>
    [Serializable]
    public class GameReplayData
    {
        public Guid GameId { get; set; }
        public IList<Guid> PlayerOrder { get; set; }
        public Dictionary<Guid, ReplayPlayerInfo> PlayerDict { get; set; }
        public IAdditionalGameData AdditionalGameData { get; set; }
        public List<garvoVo.Logic.Base.garvoVoMessaging.garvoVoMessageBase> Messages { get; set; }
    }

    [Serializable]
    public class TurnStep
    {
    }
}

namespace garvoVo.BaseLogic.BaseModel.Blank
{
    /// <summary>
    /// Asks the server to drop the replay of a game of that game prefix from the account.
    /// </summary>
    [Serializable]
    public class RemoveReplayFromAccountSignal : garvoVo.BaseLogic.garvoVoMessaging.Signals.garvoVoBaseSignal<RemoveReplayFromAccountSignal>
    {
        public RemoveReplayFromAccountSignal()
        {
        }

        public RemoveReplayFromAccountSignal(string gamePrefix, Guid gameId)
        {
            GamePrefix = gamePrefix;
            GameId = gameId;
        }

        public string GamePrefix { get; set; }
    }
}

namespace garvoVo.BaseLogic.Mechanics.ELO_Rating
{
    /// <summary>
    /// A player's rating: the number shown and the rank's name ("rank" and its number, e.g.
    /// "rank3").
    /// </summary>
    [Serializable]
    public class PlayerRank
    {
        public int PublicRating { get; set; }
        public string RankName { get; set; }
    }

    [Serializable]
    public class EloMatchResult
    {
        public Guid AccountId { get; set; }
        public PlayerRank CurrentPlayerRank { get; set; }
        public PlayerRank NewPlayerRank { get; set; }
    }
}
