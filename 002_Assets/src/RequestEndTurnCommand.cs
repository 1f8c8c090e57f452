/*
 * Ends the current player's turn. Online, every queued server message is bundled into one
 * EndTurnSignal, the queue is cleared, and the signal goes to the game hub, with the promise
 * following the hub's success or failure. Locally the promise resolves at once, and the end of
 * turn is displayed in both cases.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BDD.Model;
using Promises;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Requests;

public class RequestEndTurnCommand : ICommand
{
	private EndTurnSignal signal;

	private Guid PlayerId;

	public RequestEndTurnCommand(Guid playerid)
	{
		this.signal = new EndTurnSignal
		{
			GameId = GameHolder.Instance.CurrentGameGuid
		};
		this.PlayerId = playerid;
	}

	public string MessageAsString()
	{
		return string.Empty;
	}

	public Promise<Exception> Execute()
	{
		Deferred<Exception> def = new Deferred<Exception>();
		try
		{
			if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
			{
				this.signal = new EndTurnSignal
				{
					GameId = GameHolder.Instance.CurrentGameGuid,
					Signals = new List<IddNetSignal>(MessageManager._.QueuedServerMessages)
				};
				// Clearing after the copy keeps these signals from being sent again with the next
				// turn.
				MessageManager._.QueuedServerMessages.Clear();
				MessageManager.GameHub.EndTurn(signal).Done(() => def.Resolve()).Fail(() => def.Reject());
			}
			else
			{
				def.Resolve();
			}
			MessageManager.Instance.DisplayRequestEndTurn(PlayerId);
		}
		catch (Exception e)
		{
			def.Reject(e);
		}
		return def.Promise();
	}
}
