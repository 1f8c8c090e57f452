/*
 * Sends a single-integer answer for a player. Online, a local player's signal waits in the server
 * message queue until the end-turn request sends it; local games skip the queue. The promise
 * resolves first, then the answer is displayed through the message manager.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using Promises;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Requests;

public class RequestCompleteIntegerCommand : ICommand
{
	private Guid playerId;
	private int integer;

	/// <summary>
	/// The signal takes the current game id when the command is constructed.
	/// </summary>
	private RequestCompleteIntegerSignal signal =
	new RequestCompleteIntegerSignal
	{
		GameId = GameHolder.Instance.CurrentGameGuid
	};

	public RequestCompleteIntegerCommand(Guid playerId, int integer)
	{
		this.playerId = playerId;
		this.integer = integer;
		this.signal.Integer = integer;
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

			MessageManager.Instance.DisplayRequestCompleteInteger(playerId, integer, false);
		}
		catch (Exception e)
		{
			deferred.Reject(e);
		}
		return deferred.Promise();
	}
}
