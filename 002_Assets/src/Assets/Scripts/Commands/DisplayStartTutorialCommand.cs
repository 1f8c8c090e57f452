using System;
using System.Collections.Generic;
using UnityEngine;

using garvoVo.BaseLogic;
using garvoVo.Logic.BDD.Model;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using Promises;
using garvoVo.Logic.BDD.Controller;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
	/// <summary>
	/// Start command for the tutorial. Its message text is always empty.
	/// </summary>
	public class DisplayStartTutorialCommand : ICommand
	{

		public DisplayStartTutorialCommand()
		{

		}

		public string MessageAsString()
		{
			return string.Empty;
		}

		/// <summary>
		/// The tutorial's scripted deck: the player's hand (no stink bean, so the stink bean offer
		/// of step 22 is a bluff that gets caught), then the three beans the gifting phase draws,
		/// which the player keeps and places at step 25: the garden bean onto the garden bean of
		/// field 0, the blue bean onto the empty field 2, the chili bean on the discard.
		/// </summary>
		public static readonly BeanType[] ScriptedHand = { BeanType.GardenBean, BeanType.RedBean, BeanType.SoyBean, BeanType.GreenBean, BeanType.BlueBean };
		public static readonly BeanType[] ScriptedGifts = { BeanType.GardenBean, BeanType.BlueBean, BeanType.ChiliBean };
		public const int TutorialSeed = 25;

		/// <summary>
		/// Starts the tutorial game: this account against the AI on the scripted deck, on screen
		/// in tutorial mode, then shows the tutorial's first page.
		/// </summary>
		public Promise<Exception> Execute()
		{
			var def = new Deferred<Exception>();
			var account = zfMonoBehaviourSingleton<AccountInformationHolder>.Instance;
			var players = new List<PlayerIdNamePic> {
				new PlayerIdNamePic { Id = account.Id, Name = account.Name, ImageUrl = account.ImageUrl },
				new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "AI", ImageUrl = string.Empty } };
			Game game = GameLogicController.CreateNewGame(GameType.BDD, Guid.NewGuid(), 60, players, TutorialSeed);
			ScriptDeck(game);
			GameHolder.Instance.Games[game.Id] = new GameData<Game, Player, Statistics> {
				Data = game, IsLocal = true, AiPlayers = new List<Guid> { players[1].Id }, LocalPlayers = new List<Guid> { account.Id } };
			GameHolder.Instance.CurrentGameGuid = game.Id;
			MainGameScreenManager.Instance.TutorialStep = 0;
			MainGameScreenManager.Instance.InitGameScreen(false, true, game.Id);
			zfTransitionQueueManager.Instance.Play("PlayStart");
			new DisplayReadyToPlayCommand(game.Id).Execute().Done(() => {
				MainGameScreenManager.Instance.AdvanceTutorial();
				def.Resolve();
			});
			return def.Promise();
		}

		/// <summary>
		/// Puts the scripted hand into player one's hand and the scripted gifts on top of the deck;
		/// the cards they replace go back to the deck, so the deck keeps its 88 cards.
		/// </summary>
		public static void ScriptDeck(Game game)
		{
			var hand = game.Players[game.PlayerOneID].Hand;
			var cards = new List<BeanType>(hand);
			cards.AddRange(game.BeanCardDeck);
			hand.Clear();
			foreach (var bean in ScriptedHand) { cards.Remove(bean); hand.Add(bean); }
			foreach (var bean in ScriptedGifts) cards.Remove(bean);
			game.BeanCardDeck = new List<BeanType>(ScriptedGifts);
			game.BeanCardDeck.AddRange(cards);
		}
	}
}
