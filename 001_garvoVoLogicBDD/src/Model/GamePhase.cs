/*
 * Numbers the turn's phases 0 to 4 in order, with None set to 5.
 */
using System;

namespace garvoVo.Logic.BDD.Model
{
   [Serializable]
   public enum GamePhase
   {
      HandPlantingPhase = 0,
      GiftingPhase = 1,
      GiftPlantingPhase = 2,
      DrawPhase = 3,
      EndPhase = 4,
      None = 5
   }
}
