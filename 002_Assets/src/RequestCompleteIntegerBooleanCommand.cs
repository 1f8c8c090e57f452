/*
 * Sends an integer-and-yes/no answer for a player. Only in an online game, and only for a local
 * player, is the signal queued on the message manager for the next end-turn message. The answer is
 * then displayed for every player, after the promise has been resolved.
 */
using System;
using Promises;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using UnityEngine;
using Assets.Scripts.Commands;

public class RequestCompleteIntegerBooleanCommand : ICommand
{
	private Guid playerId;
	private int integer;
	private bool boolean;
	/// <summary>
	/// The game id is fixed when the command is constructed, so a command built for one game keeps
	/// that id.
	/// </summary>
	private RequestCompleteIntegerBooleanSignal signal =
	new RequestCompleteIntegerBooleanSignal
	{
		GameId = GameHolder.Instance.CurrentGameGuid
	};

	public RequestCompleteIntegerBooleanCommand(Guid playerId, int integer, bool boolean)
	{
		this.playerId = playerId;
		this.integer = integer;
		this.boolean = boolean;
		this.signal.Integer = integer;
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

			MessageManager.Instance.DisplayRequestCompleteIntegerBoolean(playerId, integer,boolean, false);
		}
		catch (Exception e)
		{
			deferred.Reject(e);
		}
		return deferred.Promise();
	}
}
