/*
 * Forwards game start, surrender and end-turn requests from the Unity side to the game logic
 * controller, each with a message manager to report through.
 */
using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using System;

namespace Assets.Scripts.Bridges {
    public static class GameControllerBridge {
        public static void StartGame(Game game, IMessageManagerBase mm) {
            new GameLogicController().StartGame(game, mm);
        }

        public static void Surrender(Game data, Guid surrenderid, MessageManager instance) {
            GameLogicController.Surrender(data, surrenderid, instance);
        }

        public static void AiTakeOver(Game data, Guid takeOverId, MessageManager instance) {
        }

        public static void RequestEndTurn(Game data, Guid msgPlayerId) {
            // Only the game currently held gets the real message manager; an end-turn request for
            // any other game goes through a dummy one.
            if(data.Id == zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid)
                GameLogicController.RequestEndTurn(data, msgPlayerId, zfMonoBehaviourSingleton<MessageManager>.Instance);
            else
                GameLogicController.RequestEndTurn(data, msgPlayerId, new BDDDummyMessageManager());
        }
    }
}
