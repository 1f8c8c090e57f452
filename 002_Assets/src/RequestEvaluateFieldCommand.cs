/*
 * Asks for a player's field, given by its index, to be evaluated. Online, a local player's request
 * is queued as a signal for the next end-turn message rather than sent at once; local games queue
 * nothing. The promise is resolved, then the evaluation request is displayed through the message
 * manager.
 */
using System;
using UnityEngine;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using Promises;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Requests;

public class RequestEvaluateFieldCommand : ICommand
{
	private Guid playerId;
	private int fieldIndex;
	/// <summary>
	/// The signal takes the current game id when the command is constructed.
	/// </summary>
	private RequestEvaluateFieldSignal signal =
	new RequestEvaluateFieldSignal
	{
		GameId = GameHolder.Instance.CurrentGameGuid
	};

	public RequestEvaluateFieldCommand(Guid playerId, int fieldIndex)
	{
		this.playerId = playerId;
		this.fieldIndex = fieldIndex;
		this.signal.FieldIndex = fieldIndex;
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

			MessageManager.Instance.DisplayRequestEvaluateField(playerId, fieldIndex, false);
		}
		catch (Exception e)
		{
			deferred.Reject(e);
		}
		return deferred.Promise();
	}
}
