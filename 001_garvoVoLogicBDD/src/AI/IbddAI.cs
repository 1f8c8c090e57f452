/*
 * Defines the decision points an AI player handles. Each method receives the game state, the
 * message manager to answer through and the acting player's id. It returns nothing, so its answer
 * has to go out as a Request call on the manager.
 */
using System;
using garvoVo.Logic.BDD.Model;

namespace garvoVo.Logic.BDD.AI
{
   public interface IbddAI
   {
      void DoHandPlantingPhase(Game game, IBDDMessageManager messageManager, Guid playerId);

      void DoGiftingPhase(Game game, IBDDMessageManager messageManager, Guid playerId);

      void DoGiftPlantingPhase(Game game, IBDDMessageManager messageManager, Guid playerId);

      void DoAcceptGift(Game game, IBDDMessageManager messageManager, Guid playerId, BeanType offeredType);

      void DoDiscardBohnus(Game game, IBDDMessageManager messageManager, Guid playerId);

      void DoEndTurn(Game game, IBDDMessageManager messageManager, Guid playerId);

      void DoChooseExactCardToGift(Game game, IBDDMessageManager messageManager, Guid playerId, BeanType cardType);
   }
}
