/*
 * Sends a two-integer answer for a player. In an online game a local player's values go into the
 * server message queue, which RequestEndTurnCommand empties into the end-turn signal; local games
 * queue nothing. The promise resolves before the values are shown through the message manager, and
 * an exception thrown earlier in the block rejects it.
 */
using System;
using UnityEngine;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using Promises;
using Assets.Scripts.Commands;

public class RequestCompleteInteger2Command : ICommand
{
	private Guid playerId;
	private int integer;
	private int integer2;

	/// <summary>
	/// Built with the current game id when the command is created.
	/// </summary>
	private RequestCompleteInteger2Signal signal =
		new RequestCompleteInteger2Signal
		{
			GameId = GameHolder.Instance.CurrentGameGuid
		};

	public RequestCompleteInteger2Command(Guid playerId, int integer, int integer2)
	{
		this.playerId = playerId;
		this.integer = integer;
		this.integer2 = integer2;
		this.signal.Integer = integer;
		this.signal.Integer2 = integer2;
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

			MessageManager.Instance.DisplayRequestCompleteInteger2(playerId, integer, integer2, false);
		}
		catch (Exception e)
		{
			deferred.Reject(e);
		}
		return deferred.Promise();
	}
}
