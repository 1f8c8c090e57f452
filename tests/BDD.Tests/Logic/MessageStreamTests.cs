using System;
using System.Linq;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;
using garvoVo.Logic.BDD.AI;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Messages;
using garvoVo.Logic.BDD.Messages.Signals;
using garvoVo.Logic.BDD.Model;
using Xunit;

namespace BDD.Tests.Logic
{
    public class MessageStreamTests
    {
        static readonly Guid One = Scenario.One;
        static readonly Guid Two = Scenario.Two;

        [Fact]
        public void ReplayingTheRecordedStreamReachesTheLiveState()
        {
            var live = new RecordingMessageManager { Game = RecordingMessageManager.NewGame(Scenario.Seed) };
            live.Ais[One] = new BDDTestAI();
            live.Ais[Two] = new BDDTestAI();
            new GameLogicController().StartGame(live.Game, live);
            live.RunAis(60);
            // Every kind of request and both kinds of end of turn are in the stream.
            Assert.Equal(8, live.Sent.Select(m => m.GetType()).Distinct().Count());

            var reload = new ReloadMessageManager { Game = RecordingMessageManager.NewGame(Scenario.Seed) };
            new GameLogicController().StartGame(reload.Game, reload);
            foreach (var message in live.Sent)
            {
                reload.HandleMessage(message);
            }

            Assert.Equal(Scenario.State(live.Game), Scenario.State(reload.Game));

            reload.HandleMessage(new NotifyAiTakeOverMessage { PlayerId = Two });
            reload.HandleMessage(new NotifySurrenderActionStreamMessage { SurrenderId = One });

            Assert.True(reload.Game.Players[Two].IsAI);
            Assert.True(reload.Game.Players[One].DroppedOut);
            Assert.True(reload.Game.MetaGameInfos.GameEnded);
        }

        [Fact]
        public void TheServerAppliesEachSignalAndPassesItOnToTheClient()
        {
            var client = Scenario.HandPlanting(BeanType.RedBean, BeanType.RedBean);
            var server = Scenario.HandPlanting(BeanType.RedBean, BeanType.RedBean).Game;
            var logic = new GameLogicController();
            Action<Guid, object> signal = (player, s) => logic.CreateServerEndTurnTypeSwitch(server, player, client).Switch(s);
            Action<Guid> endTurn = player =>
            {
                logic.ServerEndTurn(server, player, client);
                client.RequestEndTurn(player);
            };

            signal(One, new RequestPlaceHandPlantSignal(server.Id, 0));
            signal(One, new RequestPlaceHandPlantSignal(server.Id, 0));
            signal(One, new RequestEvaluateFieldSignal(server.Id, 0));
            endTurn(One);
            signal(One, new RequestCompleteIntegerSignal(server.Id, (int)server.Gifts[0]));
            endTurn(One);
            signal(Two, new RequestCompleteBooleanSignal(server.Id, true));
            endTurn(Two);
            signal(One, new RequestCompleteIntegerBooleanSignal(server.Id, 0, false));
            endTurn(One);
            signal(One, new RequestCompleteInteger2Signal(server.Id, 1, -1));

            Assert.Equal(4, server.Players[One].Coins);
            Assert.Single(server.GiftsToPlace[One]);
            Assert.Single(server.GiftsToPlace[Two]);
            Assert.Equal(2, server.BeanCardDiscard.Count);
            Assert.Equal(Scenario.State(server), Scenario.State(client.Game));
        }
    }
}
