/*
 * Names each game action and phase step as a serializable enum. The values count up from 0 in
 * declaration order, so inserting a member shifts the numbers of all later ones.
 */
using System;

namespace garvoVo.Logic.BDD.Model.Actions
{
   [Serializable]
   public enum ActionType
   {
      PlantBeanFromHand,
      ProposeGift,
      AcceptGift,
      ChooseCardToGift,
      PlantBeanFromGift,
      DrawBean,
      DiscardBohnus,
      EvaluateAllBohnus,
      GrantBohnus,
      RefillBohnus,
      Optional,
      StartGame,
      HandPlantingPhase,
      ContinueAction,
      GiftingPhase,
      ChangeActivePlayer,
      GiftPlantingPhase,
      DrawPhase,
      EndPhase,
      DrawBohnus,
      EndTurn,
      EvaluateField,
      ChooseExactCardToGift
   }
}
