/*
 * Places a hand plant at the given index for a player. In an online game a local player's signal
 * is added to the server message queue, which goes out with the end-turn signal; local games skip
 * this. The promise resolves, then the placement is shown through the message manager.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using Promises;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Requests;

public class RequestPlaceHandPlantCommand: ICommand
{
	private Guid playerId;
	private int index;
	/// <summary>
	/// The signal takes the current game id when the command is constructed.
	/// </summary>
	private RequestPlaceHandPlantSignal signal =
	new RequestPlaceHandPlantSignal
	{
		GameId = GameHolder.Instance.CurrentGameGuid
	};

	public RequestPlaceHandPlantCommand(Guid playerId, int index)
	{
		this.playerId = playerId;
		this.index = index;
		this.signal.Index = index;
	}

	public string MessageAsString()
	{
		return string.Empty;
	}

	public Promise<Exception> Execute()
	{
		Deferred<Exception> deferred = new Deferred<Exception>();

		try
		{
			var game = GameHolder.Instance.GetCurrentGameData();

			if (!game.IsLocal)
			{
				if (game.LocalPlayers.Contains(playerId))
				{
					MessageManager._.QueuedServerMessages.Add(this.signal);
				}
			}
			deferred.Resolve();
			MessageManager.Instance.DisplayRequestPlaceHandPlant(playerId, index, false);

		}
		catch (Exception e)
		{
			deferred.Reject(e);
		}
		return deferred.Promise();
	}
}
