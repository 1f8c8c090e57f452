/*
 * Switches to another game through the base command and, as an extra setup step, stores the given
 * game in a new GameData entry under its id, replacing any entry already there.
 */
using Assets.Scripts.Commands.Requests;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;
using garvoVo.Logic.BDD.Messages;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using System;
using Assets.Scripts;
using UnityEngine;
using Promises;

public class RequestChangeGameCommand : RequestChangeGameCommandBase
{
	public RequestChangeGameCommand(Guid gameid) : base(gameid)
	{
	}

	protected override void AdditionalGameSetupStep(IBaseGameBase game)
	{
		GameHolder.Instance.Games[game.Id] = new GameData<Game, Player, Statistics>();
		GameHolder.Instance.Games[game.Id].Data = (Game)game;
	}
}
