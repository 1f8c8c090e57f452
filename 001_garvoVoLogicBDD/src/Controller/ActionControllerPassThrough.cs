/*
 * Gives several action types of the game's action controller their execute and complete steps,
 * none of which changes the game itself: each calls DoFollowupAction with the same game, active
 * player and message manager. The execute steps pass on the action they were given. The complete
 * steps take no action and pass the round's ActionToComplete instead, so they work on whatever
 * action the round holds as pending when they are called.
 */
namespace garvoVo.Logic.BDD.Controller {
    using garvoVo.Logic.BDD.Model;
    using garvoVo.Logic.BDD.Model.Actions;

    /// <summary>
    /// The actions that no rule creates yet: each one only hands on to its follow-up actions.
    /// </summary>
    public partial class ActionController {
        /// <summary>
        /// The action passed on is the parameter itself, not read from the round's state, so it can
        /// be any action the caller holds.
        /// </summary>
        static void ExecuteProposeGiftAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        static void ExecuteDrawBeanAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        static void ExecuteEvaluateAllBohnusAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        static void ExecuteGrantBohnusAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        static void ExecuteRefillBohnusAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Same pattern for an optional action: whatever the player chose is left to the
        /// follow-ups.
        /// </summary>
        static void ExecuteOptionalAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// The action passed on is read from game.RoundDescription.ActionToComplete at call time,
        /// so that field must still hold the action being completed; if it holds another one, that
        /// action's follow-ups run instead.
        /// </summary>
        static void CompletePlantBeanFromHandAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        static void CompleteProposeGiftAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        static void CompleteDrawBeanAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        static void CompleteEvaluateAllBohnusAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        static void CompleteGrantBohnusAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        static void CompleteRefillBohnusAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Like the other complete steps, it depends on ActionToComplete still pointing at this
        /// optional action when it is called.
        /// </summary>
        static void CompleteOptionalAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }
    }
}
