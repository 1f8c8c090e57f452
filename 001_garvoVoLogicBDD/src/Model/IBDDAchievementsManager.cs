/*
 * Each method unlocks one achievement for the user with the given id.
 */
using System;

namespace garvoVo.Logic.BDD.Model
{
   public interface IBDDAchievementsManager
   {
      void UnlockNoob(Guid userid);
      void UnlockDavidGoliath(Guid userid);
      void UnlockToughBean(Guid userid);
      void UnlockCombonator(Guid userid);
   }
}
