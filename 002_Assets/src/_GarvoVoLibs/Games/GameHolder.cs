using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BDD.Model;
using GalleLix.Util;
using _GarvoVoLibs;

/// <summary>
/// A game as this client holds it: its data, whether it runs on this device only, and which
/// players the AI moves and which are played here.
/// </summary>
public class GameData<TGame, TPlayer, TStats>
{
    public TGame Data { get; set; }
    public bool IsLocal { get; set; }
    public List<Guid> AiPlayers { get; set; } = new List<Guid>();
    public List<Guid> LocalPlayers { get; set; } = new List<Guid>();
}

/// <summary>
/// The games this client holds, by id, and the one on screen (Guid.Empty while the menu is
/// open).
/// </summary>
public class GameHolderBase<TGame, TPlayer, TStats> : zfMonoBehaviourSingleton<GameHolderBase<TGame, TPlayer, TStats>>
{
    private readonly Dictionary<Guid, GameData<TGame, TPlayer, TStats>> games = new Dictionary<Guid, GameData<TGame, TPlayer, TStats>>();

    public Dictionary<Guid, GameData<TGame, TPlayer, TStats>> Games
    {
        get { return games; }
    }

    public Guid CurrentGameGuid { get; set; }

    /// <summary>
    /// The game on screen; null when there is none.
    /// </summary>
    public GameData<TGame, TPlayer, TStats> GetCurrentGameData()
    {
        GameData<TGame, TPlayer, TStats> data;
        return games.TryGetValue(CurrentGameGuid, out data) ? data : null;
    }

    /// <summary>
    /// Holds the local games saved in /games (MainGameScreenManager.SaveLocalGame): the first
    /// player is this device's, the second the AI, or both play here in a game on one device. A
    /// file that can't be read is skipped.
    /// </summary>
    void Start()
    {
        const string folder = "/games";
        if (!UnifiedIO.Directory.Exists(folder))
        {
            return;
        }
        foreach (string path in UnifiedIO.Directory.GetFiles(folder))
        {
            try
            {
                TGame data = JsonHelper.Deserialize<TGame>(UnifiedIO.File.ReadText(path));
                Game game = (Game)(object)data;
                var gameData = new GameData<TGame, TPlayer, TStats> { Data = data, IsLocal = true };
                gameData.LocalPlayers.Add(game.PlayerOneID);
                if (game.MetaGameInfos.GameType == GameType.TWOPLAYERSAMEDEVICE)
                {
                    gameData.LocalPlayers.Add(game.PlayerTwoID);
                }
                else
                {
                    gameData.AiPlayers.Add(game.PlayerTwoID);
                }
                games[game.Id] = gameData;
            }
            catch (Exception ex)
            {
                Db.LogException("Loading " + path + " failed: ", ex);
            }
        }
    }
}

/// <summary>
/// This game's holder.
/// </summary>
public class GameHolder : GameHolderBase<Game, Player, Statistics>
{
}
