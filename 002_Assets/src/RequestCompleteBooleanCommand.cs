/*
 * Answers a yes/no request for a player. In an online game a local player's answer is queued as a
 * signal, which RequestEndTurnCommand sends with the end-turn message; local games queue nothing.
 * The answer is then displayed through the message manager, after the promise has been resolved.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using Promises;
using UnityEngine;
using garvoVo.BaseLogic.garvoVoMessaging;
using Assets.Scripts.Commands;

public class RequestCompleteBooleanCommand : ICommand
{
	private Guid playerId;
	private bool boolean;

	/// <summary>
	/// The signal takes the current game id when the command is constructed.
	/// </summary>
	private RequestCompleteBooleanSignal signal =
		new RequestCompleteBooleanSignal
		{
			GameId = GameHolder.Instance.CurrentGameGuid
		};

	public RequestCompleteBooleanCommand(Guid playerId, bool boolean)
	{
		this.playerId = playerId;
		this.boolean = boolean;
		this.signal.Boolean = boolean;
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

			MessageManager.Instance.DisplayRequestCompleteBoolean(playerId, boolean, false);


		}
		catch (Exception e)
		{
			deferred.Reject(e);
		}

		return deferred.Promise();
	}
}
