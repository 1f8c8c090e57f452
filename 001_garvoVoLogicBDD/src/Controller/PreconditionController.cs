/*
 * Decides whether an action's preconditions hold. Each precondition is sent by type to its own
 * evaluator, and the result either blocks the action by throwing or is just returned, depending on
 * the flags.
 */
using System;
using garvoVo.Logic.BDD.Model;
using garvoVo.Logic.BDD.Model.Actions;
using garvoVo.Logic.BDD.Model.Preconditions;

namespace garvoVo.Logic.BDD.Controller
{
    public class PreconditionController
    {
        /// <summary>
        /// Checks the preconditions in order and stops at the first one that fails. An empty
        /// Preconditions list passes.
        /// </summary>
        public static bool CheckAllPreconditions(BDDActionBase action, Game game, Player player, bool justchecking)
        {
            foreach (var precondition in action.Preconditions)
            {
                if (!EvaluatePrecondition(precondition, game, player, justchecking))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With justchecking true, a failing precondition only returns false, so callers can ask
        /// whether an action would pass without changing anything.
        /// </summary>
        public static bool EvaluatePrecondition(PreconditionBase precondition, Game game, Player activePlayer, bool justchecking)
        {
            bool returnValue;
            switch (precondition.Type)
            {
                case PreconditionType.CanPlantBean:
                    returnValue = EvaluateCanPlantBeanPrecondition(precondition, game, activePlayer); break;
                case PreconditionType.BeanIsFirstInHand:
                    returnValue = EvaluateBeanIsFirstInHandPrecondition(precondition, game, activePlayer); break;
                case PreconditionType.CanGiftBean:
                    returnValue = EvaluateCanGiftBeanPrecondition(precondition, game, activePlayer); break;
                default:
                    // Any precondition type without a case here throws instead of counting as
                    // passed.
                    throw new Exception("Unknown Precondition:" + precondition.Type);
            }
            // A failure throws only if the precondition is not Unblocked and the call is not just
            // checking. For example, justchecking false with Unblocked false throws, while
            // Unblocked true returns false.
            if (!returnValue && !precondition.Unblocked && !justchecking)
            {
                throw new Exception("Precondition: " + precondition.Type + " Blocked!");
            }
            return returnValue;
        }

        private static bool EvaluateBeanIsFirstInHandPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            throw new NotImplementedException();
        }

        private static bool EvaluateCanGiftBeanPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            throw new NotImplementedException();
        }

        private static bool EvaluateCanPlantBeanPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            throw new NotImplementedException();
        }
    }
}
