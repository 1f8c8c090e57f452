/*
 * Runs a two-player turn sequence as a queue of action objects kept in
 * game.RoundDescription.EnqueuedActions. CheckAndExecuteAction tests an action's preconditions and
 * dispatches it by type to an Execute method. That method either changes the game and queues more
 * actions, or parks itself in RoundDescription.ActionToComplete with a ReplyType and prompts the
 * player through the message manager. CompleteAction later reads the reply fields (BoolReply,
 * IntegerReply, Integer2Reply) and dispatches to the matching Complete method. Finished steps call
 * DoFollowupAction, which pops and runs the next queued action, so queue order sets the turn
 * order; ContinueAction moves the game from one phase to the next.
 */
namespace garvoVo.Logic.BDD.Controller {
    using garvoVo.Logic.BDD.Model;
    using garvoVo.Logic.BDD.Model.Preconditions;
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using garvoVo.Logic.BDD.Model.Actions;

    /// <summary>
    /// Controller processing the game logic.
    /// </summary>
    public partial class ActionController {
        /// <summary>
        /// Completes the forced hand-over queued by CompleteAcceptGiftAction when the offerer
        /// really held the offered card; here the active player is that offerer. BoolReply true
        /// takes the card from the active player's hand at IntegerReply, and false takes it from
        /// the drawn game.Gifts at IntegerReply. Either way the card type must equal
        /// action.CardType, or an exception is thrown.
        /// </summary>
        static void CompleteChooseExactCardToGiftAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var action = (ChooseExactCardToGiftAction)game.RoundDescription.ActionToComplete;
            // Taking the card from the drawn gifts is allowed only while the current player is the
            // turn player, who drew them.
            if (!game.RoundDescription.BoolReply) {
                if (game.CurrentPlayer != game.TurnPlayer) {
                    throw new Exception("Only the player who drafted the 3 gift cards can gift them");
                }
            }

            // Picks whichever of the two player ids is not the active player; the code assumes
            // exactly two players.
            var otherPlayerID = game.PlayerOneID;
            if (otherPlayerID == activeplayer.Id) {
                otherPlayerID = game.PlayerTwoID;
            }

            // The exact card goes to the other player's pending list, which
            // CompleteAcceptGiftAction cleared just before, so it sits at index 0.
            game.GiftsToPlace[otherPlayerID].Add(action.CardType);


            // When the receiver is the turn player, that index-0 card is protected:
            // CompletePlantBeanFromGiftAction refuses to discard index 0 while
            // FirstGiftDiscardable is false.
            if (otherPlayerID == game.TurnPlayer) {
                game.FirstGiftDiscardable = false;
            } else {
                game.FirstGiftDiscardable = true;
            }

            // Hand source: the card at IntegerReply is checked against the demanded type and then
            // removed from the hand.
            if (game.RoundDescription.BoolReply) {
                if (activeplayer.Hand[game.RoundDescription.IntegerReply] != action.CardType) {
                    throw new Exception("Wrong card at the location given by the player. Is: " + activeplayer.Hand[game.RoundDescription.IntegerReply] + " should be: " + action.CardType);
                }

                activeplayer.Hand.RemoveAt(game.RoundDescription.IntegerReply);
            } else {
                if (game.Gifts[game.RoundDescription.IntegerReply] != action.CardType) {
                    throw new Exception("Wrong card at the location give by the player. Is: " + game.Gifts[game.RoundDescription.IntegerReply] + " should be: " + action.CardType);
                }

                game.Gifts.RemoveAt(game.RoundDescription.IntegerReply);
            }

            // Whatever drawn gifts remain go to the turn player. Example: the Gifts are Red, Blue,
            // Green and Blue is taken from index 1. The receiver gets Blue and the turn player
            // gets Red and Green; if the turn player is the receiver, their list reads Blue, Red,
            // Green.
            game.GiftsToPlace[game.TurnPlayer].AddRange(game.Gifts);

            messageManager.DisplayGiftedExactCard(activeplayer.Id, action.CardType, game.RoundDescription.BoolReply, game.RoundDescription.IntegerReply);

            // EndTurn is queued ahead of this action's follow-ups, which DoFollowupAction appends
            // after it.
            game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());            
            DoFollowupAction(action, game, activeplayer, messageManager);
            return;

        }

        /// <summary>
        /// Completes the receiver's answer to an offer; the active player is the receiver and
        /// otherPlayerID is the offerer. BoolReply true tests the offer against what the offerer
        /// holds, and false passes the offering role to the receiver.
        /// </summary>
        static void CompleteAcceptGiftAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var action = (AcceptGiftAction)game.RoundDescription.ActionToComplete;
            if (game.RoundDescription.BoolReply) {
                var otherPlayerID = game.PlayerOneID;
                if (otherPlayerID == activeplayer.Id) {
                    otherPlayerID = game.PlayerTwoID;
                }

                // Both pending gift lists are emptied first, so whatever is added next starts at
                // index 0. FirstGiftDiscardable relies on that.
                game.GiftsToPlace[activeplayer.Id].Clear();
                game.GiftsToPlace[otherPlayerID].Clear();

                //other player has the card?
                if ((otherPlayerID == game.TurnPlayer && game.Gifts.Contains(game.CurrentGiftCard)) || game.Players[otherPlayerID].Hand.Contains(game.CurrentGiftCard)) {
                    //opponent is pissed and gives all his gifts
                    game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                    // Queue order: close the receiver's turn, switch to the offerer with the turn
                    // animation, then make the offerer hand over exactly the offered type.
                    game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() {
                        DisplayAnimation = true
                    });
                    game.RoundDescription.EnqueuedActions.Add(new ChooseExactCardToGiftAction() {
                        CardType = game.CurrentGiftCard
                    });
                } else {
                    // Bluff case: the turn player keeps every drawn gift with the first one
                    // discardable, and the current offer and the drawn gifts are reset.
                    game.GiftsToPlace[game.TurnPlayer].AddRange(game.Gifts);
                    game.FirstGiftDiscardable = true;

                    game.CurrentGiftCard = BeanType.None;
                    game.Gifts.Clear();
                    // The coin moves only if the offerer has at least one. With 0 coins, neither
                    // balance changes and CaughtBluffing is not counted.
                    if (game.Players[otherPlayerID].Coins > 0) {
                        game.Players[otherPlayerID].Coins -= 1;
                        game.Players[activeplayer.Id].Coins += 1;
                        game.Players[otherPlayerID].Stats.CaughtBluffing++;
                    }

                    messageManager.DisplayBluff(activeplayer.Id);

                    game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                }
            } else {
                // A false reply makes the receiver the next one to choose a card to offer.
                game.RoundDescription.EnqueuedActions.Add(new ChooseCardToGiftAction());
            }

            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Parks the action and asks for an IntegerBool reply: a card index plus the flag that
        /// tells CompleteChooseExactCardToGiftAction whether the index is in the hand or in the
        /// drawn gifts.
        /// </summary>
        static void ExecuteChooseExactCardToGiftAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var castedAction = (ChooseExactCardToGiftAction)action;

            game.RoundDescription.ActionToComplete = castedAction;
            game.RoundDescription.ReplyType = ReplyType.IntegerBool;

            messageManager.InteractionChooseExactCardToGift(activeplayer.Id, castedAction.CardType);
        }

        /// <summary>
        /// Parks the offer for a Bool reply. The answer comes from three sources: it is forced when
        /// every gift type has already been offered, asked of a manual player, or derived from
        /// AutoGiftingPrefs. CompleteChooseCardToGiftAction marks the offered type before this
        /// runs, so the current offer counts as offered here.
        /// </summary>
        static void ExecuteAcceptGiftAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var castedAction = (AcceptGiftAction)action;

            game.RoundDescription.ActionToComplete = castedAction;
            game.RoundDescription.ReplyType = ReplyType.Bool;

            bool allAreOffered = true;

            // Guid.Empty in OfferReceiver marks a type not offered yet; one such type is enough to
            // stop the scan.
            foreach (var giftCard in game.GiftCards) {
                if (giftCard.OfferReceiver == Guid.Empty) {
                    allAreOffered = false;
                    break;
                }
            }

            // Once every type is offered, a true reply is requested for the active player without
            // prompting them. For a current player who is not AI, an end of turn is requested as
            // well.
            if (allAreOffered) {
                GameLogicController.RequestCompleteBoolean(game, activeplayer.Id, messageManager, true);

                if (!game.Players[game.CurrentPlayer].IsAI) {
                    GameLogicController.RequestEndTurn(game, game.CurrentPlayer, messageManager);
                }
            } else {
                // A manual receiver is prompted, and the reply arrives later through
                // CompleteAction.
                if (activeplayer.ManualGifting) {
                    messageManager.DisplayPlayerTurn(activeplayer.Id);
                    messageManager.InteractionAcceptGift(activeplayer.Id, castedAction.CardType);
                } else {
                    // Scans preferences from most preferred, index 0, to 7 and looks only at the
                    // first type not offered before this offer; it calls the bluff exactly when the
                    // offered type matches that type. The loop assumes 8 preference entries.
                    for (var idx = 0; idx < 8; idx++) {
                        // Example: with prefs Red, Blue, … where Red was offered in an earlier
                        // round and Blue is offered now, index 0 is skipped and index 1 sets
                        // BoolReply true. If Green were offered while Blue was still unoffered,
                        // index 1 would set BoolReply false.
                        if (game.GiftCards[(int)activeplayer.AutoGiftingPrefs[idx]].OfferReceiver == Guid.Empty || castedAction.CardType == activeplayer.AutoGiftingPrefs[idx]) {
                            game.RoundDescription.BoolReply = castedAction.CardType == activeplayer.AutoGiftingPrefs[idx];
                            // CompleteAction runs synchronously, so the exchange continues inside
                            // this call.
                            ActionController.CompleteAction(game, activeplayer, messageManager);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// IntegerReply serves both as a BeanType value and as an index into GiftCards, so
        /// GiftCards is expected to be ordered by BeanType value. For example, reply 3 makes
        /// (BeanType)3 the current gift and marks GiftCards[3].
        /// </summary>
        static void CompleteChooseCardToGiftAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var action = (ChooseCardToGiftAction)game.RoundDescription.ActionToComplete;

            game.CurrentGiftCard = (BeanType)game.RoundDescription.IntegerReply;

            // The active player's id goes into OfferReceiver, which makes the type count as
            // offered in every Guid.Empty check.
            game.GiftCards[(int)game.CurrentGiftCard].OfferReceiver = activeplayer.Id;
            // Only a manual giver waits for an explicit end of turn; an automatic giver hands over
            // at once.
            if (activeplayer.ManualGifting) {
                game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
            }
            // The other player then becomes active and is asked to accept or refuse the offered
            // type.
            game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() {
                DisplayAnimation = true
            });
            game.RoundDescription.EnqueuedActions.Add(new AcceptGiftAction() {
                CardType = (BeanType)game.RoundDescription.IntegerReply
            });

            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Parks the choice for an Integer reply holding a BeanType value. A manual giver is
        /// prompted; otherwise a choice is made from AutoGiftingPrefs right away.
        /// </summary>
        static void ExecuteChooseCardToGiftAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var castedAction = (ChooseCardToGiftAction)action;

            game.RoundDescription.ActionToComplete = castedAction;

            game.RoundDescription.ReplyType = ReplyType.Integer;
            if (game.Players[game.CurrentPlayer].ManualGifting) {
                messageManager.InteractionGiftingPhase(game.CurrentPlayer);
            } else {
                // The scan runs from index 7 down to 0, so the least preferred type not yet
                // offered is chosen. For example, if prefs[7] was already offered and prefs[6] was
                // not, prefs[6] is offered.
                for (var x = 7; x >= 0; x--) {
                    if (game.GiftCards[(int)activeplayer.AutoGiftingPrefs[x]].OfferReceiver == Guid.Empty) {
                        game.RoundDescription.IntegerReply = (int)activeplayer.AutoGiftingPrefs[x];
                        ActionController.CompleteAction(game, activeplayer, messageManager);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// IntegerReply -1 means the player keeps all bohnus cards. Any other value indexes
        /// BohnusCardsHand, and that card moves to BohnusCardDiscard.
        /// </summary>
        static void CompleteDiscardBohnusAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var action = (DiscardBohnusAction)game.RoundDescription.ActionToComplete;
            var reply = game.RoundDescription.IntegerReply;
            if (reply != -1) {
                var bohnusToDiscard = activeplayer.BohnusCardsHand[reply];
                activeplayer.BohnusCardsHand.Remove(bohnusToDiscard);
                game.BohnusCardDiscard.Add(bohnusToDiscard);

                messageManager.DisplayBohnusDiscarded(activeplayer.Id, bohnusToDiscard);
            }

            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Parks the discard and asks for an Integer reply; the choice is handled by
        /// CompleteDiscardBohnusAction.
        /// </summary>
        static void ExecuteDiscardBohnusAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var castedAction = (DiscardBohnusAction)action;

            game.RoundDescription.ReplyType = ReplyType.Integer;
            game.RoundDescription.ActionToComplete = castedAction;

            messageManager.InteractionDiscardBohnus(activeplayer.Id);
        }

        /// <summary>
        /// Drives the queue. It clears ActionToComplete, appends the action's follow-ups after
        /// whatever is already queued, then removes the front action and runs it. Because each
        /// executed action usually calls back here, a chain keeps running until an action parks for
        /// input, EndTurn stops it, or the queue empties.
        /// </summary>
        public static void DoFollowupAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            game.RoundDescription.ActionToComplete = null;
            if (action.FollowUpActions != null && action.FollowUpActions.Count > 0) {
                foreach (var followUpActions in action.FollowUpActions) {
                    game.RoundDescription.EnqueuedActions.Add(followUpActions);
                }
            }

            // With a null activeplayer nothing is run.
            if (activeplayer != null && game.RoundDescription.EnqueuedActions.Count > 0) {
                var nextAction = game.RoundDescription.EnqueuedActions.First();
                game.RoundDescription.EnqueuedActions.RemoveAt(0);

                ActionController.CheckAndExecuteAction(nextAction, game, activeplayer, messageManager);
            } else {
                // When the queue is empty, RoundDescription is cleared, except in EndPhase or when
                // activeplayer is null, where its state is kept.
                if (activeplayer != null && game.GamePhase != GamePhase.EndPhase) {
                    game.RoundDescription.Clear();
                }
            }
        }

        /// <summary>
        /// Fills the bohnus hand up to three cards. For example, a hand of 1 gets 2 draws, and a
        /// hand of 3 or more gets none, so an empty list is displayed.
        /// </summary>
        static void ExecuteDrawBohnusAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var maxBohnusCount = 3 - activeplayer.BohnusCardsHand.Count;

            List<BohnusCard> newBohnusCards = new List<BohnusCard>();

            for (int idx = 0; idx < maxBohnusCount; idx++) {
                // An empty deck is reshuffled before each draw attempt. If it is still empty the
                // draw is skipped, and the hand may end below three.
                if (game.BohnusCardDeck.Count == 0) {
                    CardController.ReshuffleBohnus(game, messageManager);
                }

                if (game.BohnusCardDeck.Count > 0) {
                    newBohnusCards.Add(CardController.DrawFromDeck(game.BohnusCardDeck));
                }
            }

            activeplayer.BohnusCardsHand.AddRange(newBohnusCards);            
            messageManager.DisplayBohnusDrawn(activeplayer.Id, newBohnusCards);

            // Bohnus conditions are checked only after the new cards are in the hand.
            CardController.CheckBohnuses(game, messageManager);

            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// The queue is not advanced here, so the chain stops until the player's end of turn is
        /// processed.
        /// </summary>
        static void ExecuteEndTurnAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            game.WaitingForEndTurn = true;
            messageManager.InteractionEndTurn(activeplayer.Id);
        }

        /// <summary>
        /// Evaluates one field of the active player, then prompts again for the current planting
        /// phase. In any other phase there is no prompt, and the queue is not advanced.
        /// </summary>
        static void ExecuteEvaluateFieldAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var castedAction = (EvaluateFieldAction)action;
            CardController.EvaluateField(castedAction.FieldIndex, activeplayer, game, messageManager, false);

            if (game.GamePhase == GamePhase.HandPlantingPhase) {
                messageManager.InteractionHandPlantingPhase(activeplayer.Id);
            } else if (game.GamePhase == GamePhase.GiftPlantingPhase) {
                messageManager.InteractionGiftPlantingPhase(activeplayer.Id, new List<BeanType>(game.GiftsToPlace[activeplayer.Id]));
            }
        }


        static void ExecuteEndPhaseAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            if (game.GamePhase != GamePhase.EndPhase) {
                throw new Exception("Game not in " + GamePhase.EndPhase + " but in " + game.GamePhase);
            }

            // Evaluates fields 0 to 2 of both players; the loop assumes three fields per player.
            for (var idx = 0; idx < 3; idx++) {
                CardController.EvaluateField(idx, game.Players[game.PlayerOneID], game, messageManager, false);
                CardController.EvaluateField(idx, game.Players[game.PlayerTwoID], game, messageManager, false);
            }

            GameLogicController.EndPhase(game, messageManager);
        }

        /// <summary>
        /// Draws two bean cards for the active player, then queues the bohnus round. The active
        /// player discards and ends the turn, and play switches to the other player with animation.
        /// The other player discards, ends the turn and refills, then play switches back silently.
        /// The first player then refills, and ContinueAction hands the turn over.
        /// </summary>
        static void ExecuteDrawPhaseAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            if (game.GamePhase != GamePhase.DrawPhase) {
                throw new Exception("Game not in " + GamePhase.DrawPhase + " but in " + game.GamePhase);
            }

            var cardsDrawn = new List<BeanType>();

            cardsDrawn.Add(CardController.DrawFromDeck(game.BeanCardDeck));
            cardsDrawn.Add(CardController.DrawFromDeck(game.BeanCardDeck));

            activeplayer.Hand.AddRange(cardsDrawn);

            messageManager.DisplayCardsDrawn(activeplayer.Id, cardsDrawn);

            game.RoundDescription.EnqueuedActions.Add(new DiscardBohnusAction());
            game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
            game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() {
                DisplayAnimation = true
            });
            game.RoundDescription.EnqueuedActions.Add(new DiscardBohnusAction());
            game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
            game.RoundDescription.EnqueuedActions.Add(new DrawBohnusAction());
            game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() {
                DisplayAnimation = false
            });
            game.RoundDescription.EnqueuedActions.Add(new DrawBohnusAction());
            game.RoundDescription.EnqueuedActions.Add(new ContinueAction());
            

            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        static void ExecuteGiftPlantingPhaseAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            if (game.GamePhase != GamePhase.GiftPlantingPhase) {
                throw new Exception("Game not in " + GamePhase.GiftPlantingPhase + " but in " + game.GamePhase);
            }

            // Resets the once-per-phase discard allowance checked in
            // CompletePlantBeanFromGiftAction.
            game.DiscardedGift = false;
            game.RoundDescription.EnqueuedActions.Add(new PlantBeanFromGiftAction());

            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        static void ExecuteGiftingPhaseAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            if (game.GamePhase != GamePhase.GiftingPhase) {
                throw new Exception("Game not in " + GamePhase.GiftingPhase + " but in " + game.GamePhase);
            }

            // Every gift type becomes unoffered again before three new cards are drawn into Gifts.
            game.Gifts.Clear();
            foreach (var giftCard in game.GiftCards) {
                giftCard.OfferReceiver = Guid.Empty;
            }

            for (var idx = 0; idx < 3; idx++) {
                game.Gifts.Add(CardController.DrawFromDeck(game.BeanCardDeck));
            }

            game.RoundDescription.EnqueuedActions.Add(new ChooseCardToGiftAction());

            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// IntegerReply indexes the active player's pending gifts. Integer2Reply is -1 for a
        /// discard; any other value is the field passed to PlantCard.
        /// </summary>
        static void CompletePlantBeanFromGiftAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var action = (PlantBeanFromGiftAction)game.RoundDescription.ActionToComplete;

            var card = game.GiftsToPlace[activeplayer.Id][game.RoundDescription.IntegerReply];
            if (game.RoundDescription.Integer2Reply == -1) {
                //Discard
                if (game.CurrentPlayer != game.TurnPlayer) {
                    throw new Exception("Only the player who drafted the 3 gift cards can discard");
                }

                // DiscardedGift allows only one discard per gift planting phase.
                if (game.DiscardedGift) {
                    throw new Exception("Can't discard more than one gift");
                }

                // While the protection is set, index 0 holds the card the turn player received.
                if (!game.FirstGiftDiscardable && game.RoundDescription.IntegerReply == 0) {
                    throw new Exception("Can't discard gift received from other player");
                }

                game.DiscardedGift = true;
                game.BeanCardDiscard.Add(card);
                messageManager.DisplayCardDiscarded(activeplayer.Id, card);
            } else {
                CardController.PlantCard(activeplayer, game.RoundDescription.Integer2Reply, card, messageManager);

                // Planting index 0 as the turn player lifts the protection. The card behind it
                // shifts to index 0 after the removal below and would otherwise inherit the
                // protection.
                if (!game.FirstGiftDiscardable && game.RoundDescription.IntegerReply == 0 && game.CurrentPlayer == game.TurnPlayer) {
                    game.FirstGiftDiscardable = true;
                }
                CardController.CheckBohnuses(game, messageManager);
            }
            // The card leaves the pending gifts only once its discard or planting was allowed.
            game.GiftsToPlace[activeplayer.Id].RemoveAt(game.RoundDescription.IntegerReply);

            // Pending cards keep the same player planting. Once the list is empty, the turn ends,
            // and the other player plants next if they still have pending gifts.
            if (game.GiftsToPlace[activeplayer.Id].Count > 0) {
                game.RoundDescription.EnqueuedActions.Add(new PlantBeanFromGiftAction());               
            } else {
                game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());                
                var nextInteractivePlayer = game.PlayerOneID;
                if (activeplayer.Id == nextInteractivePlayer){
                    nextInteractivePlayer = game.PlayerTwoID;
                }
                if (game.GiftsToPlace[nextInteractivePlayer].Count > 0) {
                    game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() {
                        DisplayAnimation = true
                    });
                    game.RoundDescription.EnqueuedActions.Add(new PlantBeanFromGiftAction());
                }
            }

            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Parks for an Integer2 reply and passes a copy of the pending list to the prompt.
        /// </summary>
        static void ExecutePlantBeanFromGiftAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var castedAction = (PlantBeanFromGiftAction)action;

            game.RoundDescription.ActionToComplete = castedAction;
            game.RoundDescription.ReplyType = ReplyType.Integer2;
            messageManager.InteractionGiftPlantingPhase(activeplayer.Id, new List<BeanType>(game.GiftsToPlace[activeplayer.Id]));
        }

        /// <summary>
        /// Always plants the front hand card. The first planting sets CardsPlanted to 1 and prompts
        /// again; a later one queues EndTurn, so this path plants at most two cards per turn.
        /// </summary>
        static void ExecutePlantBeanFromHandAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var castedAction = (PlantBeanFromHandAction)action;

            CardController.PlantCard(activeplayer, castedAction.PlantingLocation, activeplayer.Hand[0], messageManager);

            CardController.CheckBohnuses(game, messageManager);

            activeplayer.Hand.RemoveAt(0);
            if (game.CardsPlanted == 0) {
                game.CardsPlanted++;
                messageManager.InteractionHandPlantingPhase(activeplayer.Id);
            } else {
                game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
            }

            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Resets the planted counter for the turn and prompts the current player. The queue is not
        /// advanced until a planting or continue action arrives.
        /// </summary>
        static void ExecuteHandPlantingPhaseAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            if (game.GamePhase != GamePhase.HandPlantingPhase) {
                throw new Exception("Game not in " + GamePhase.HandPlantingPhase + " but in " + game.GamePhase);
            }

            game.CardsPlanted = 0;

            if (game.BeanCardDeck.Count != 88) {
                messageManager.DisplayPlayerTurn(game.CurrentPlayer);
            }

            messageManager.InteractionHandPlantingPhase(game.CurrentPlayer);
        }

        /// <summary>
        /// Moves to the next phase and queues that phase's action. Actions queued here run after
        /// anything already waiting, so a ChangeActivePlayerAction queued first brings the turn
        /// player back before that phase starts.
        /// </summary>
        static void ExecuteContinueAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            switch (game.GamePhase) {
                case GamePhase.HandPlantingPhase:
                    // Leaving hand planting requires at least one planted card.
                    if (game.CardsPlanted == 0) {
                        throw new Exception("Cant continue to next phase without planting at least a card");
                    }
                    game.GamePhase = GamePhase.GiftingPhase;
                    game.RoundDescription.EnqueuedActions.Add(new GiftingPhaseAction());
                    break;
                case GamePhase.GiftingPhase:
                    if (game.CurrentPlayer != game.TurnPlayer) {
                        game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() {
                            DisplayAnimation = true
                        });
                    }
                    game.GamePhase = GamePhase.GiftPlantingPhase;
                    game.RoundDescription.EnqueuedActions.Add(new GiftPlantingPhaseAction());
                    break;
                case GamePhase.GiftPlantingPhase:
                    if (activeplayer.Id != game.TurnPlayer) {
                        game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() {
                            DisplayAnimation = true
                        });
                    }

                    // An empty bean deck ends the game instead of starting another draw phase.
                    if (game.BeanCardDeck.Count > 0) {
                        game.GamePhase = GamePhase.DrawPhase;
                        game.RoundDescription.EnqueuedActions.Add(new DrawPhaseAction());
                    } else {
                        game.GamePhase = GamePhase.EndPhase;
                        game.RoundDescription.EnqueuedActions.Add(new EndPhaseAction());
                    }
                    break;
                case GamePhase.DrawPhase:
                    // The other player becomes both turn player and current player directly,
                    // without ChangeActivePlayerAction. HandPlantingPhaseAction reads
                    // game.CurrentPlayer rather than the activeplayer argument, so it addresses
                    // the new turn player.
                    var newActivePlayer = game.PlayerOneID;
                    if (game.TurnPlayer == newActivePlayer) {
                        newActivePlayer = game.PlayerTwoID;
                    }
                    game.TurnPlayer = newActivePlayer;
                    game.CurrentPlayer = newActivePlayer;
                    game.GamePhase = GamePhase.HandPlantingPhase;
                    game.RoundDescription.EnqueuedActions.Add(new HandPlantingPhaseAction());
                    break;
            }

            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Toggles the current player between the two ids; any id other than PlayerTwoID switches
        /// to PlayerTwoID. The turn due time is set from the old and new player. The follow-up runs
        /// with the new player's Player object, so every action queued after the switch acts for
        /// that player.
        /// </summary>
        static void ExecuteChangeActivePlayerAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            var oldPlayer = game.CurrentPlayer;
            var castedAction = (ChangeActivePlayerAction)action;

            if (game.CurrentPlayer == game.PlayerTwoID) {
                game.CurrentPlayer = game.PlayerOneID;
            } else {
                game.CurrentPlayer = game.PlayerTwoID;
            }

            if (castedAction.DisplayAnimation) {
                messageManager.DisplayPlayerTurn(game.CurrentPlayer);
            }
            
            garvoVo.BaseLogic.BaseController.TurnTimeHelper.SetNextTurnDueTime(game, oldPlayer, game.CurrentPlayer);
            ActionController.DoFollowupAction(castedAction, game, game.Players[game.CurrentPlayer], messageManager);
        }

        /// <summary>
        /// Player one starts as both turn player and current player.
        /// </summary>
        static void ExecuteStartGameAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            game.CurrentPlayer = game.PlayerOneID;
            game.TurnPlayer = game.PlayerOneID;
            game.GamePhase = GamePhase.HandPlantingPhase;
            game.RoundDescription.EnqueuedActions.Add(new HandPlantingPhaseAction());

            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Preconditions are evaluated in order. The first failure skips the action, and its own
        /// FollowUpActions are not queued. The chain continues through a fresh OptionalAction
        /// passed to DoFollowupAction.
        /// </summary>
        public static void CheckAndExecuteAction(BDDActionBase action, Game game, Player activeplayer, IBDDMessageManager messageManager) {
            if (action.Preconditions != null) {
                foreach (var precondition in action.Preconditions) {
                    if (!PreconditionController.EvaluatePrecondition(precondition, game, activeplayer, false)) {
                        ActionController.DoFollowupAction(new OptionalAction(), game, activeplayer, messageManager);
                        return;
                    }
                }
            }

            switch (action.Type) {
                case ActionType.PlantBeanFromHand:
                    ExecutePlantBeanFromHandAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ProposeGift:
                    ExecuteProposeGiftAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.AcceptGift:
                    ExecuteAcceptGiftAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChooseCardToGift:
                    ExecuteChooseCardToGiftAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlantBeanFromGift:
                    ExecutePlantBeanFromGiftAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.DrawBean:
                    ExecuteDrawBeanAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.DiscardBohnus:
                    ExecuteDiscardBohnusAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EvaluateAllBohnus:
                    ExecuteEvaluateAllBohnusAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.GrantBohnus:
                    ExecuteGrantBohnusAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.RefillBohnus:
                    ExecuteRefillBohnusAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.Optional:
                    ExecuteOptionalAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.StartGame:
                    ExecuteStartGameAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.HandPlantingPhase:
                    ExecuteHandPlantingPhaseAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ContinueAction:
                    ExecuteContinueAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.GiftingPhase:
                    ExecuteGiftingPhaseAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.GiftPlantingPhase:
                    ExecuteGiftPlantingPhaseAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EndPhase:
                    ExecuteEndPhaseAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.DrawPhase:
                    ExecuteDrawPhaseAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChangeActivePlayer:
                    ExecuteChangeActivePlayerAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.DrawBohnus:
                    ExecuteDrawBohnusAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EndTurn:
                    ExecuteEndTurnAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EvaluateField:
                    ExecuteEvaluateFieldAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChooseExactCardToGift:
                    ExecuteChooseExactCardToGiftAction(action, game, activeplayer, messageManager);
                    break;
                // Types without a case here throw instead of being skipped.
                default:
                    throw new Exception("Action of type " + action.Type + " not implemented.");
            }
        }

        /// <summary>
        /// Requires ActionToComplete to be set, since its Type is read without a null check. Only
        /// types that park for a reply have a case here; any other type throws.
        /// </summary>
        public static void CompleteAction(Game game, Player activeplayer, IBDDMessageManager messageManager) {
            switch (game.RoundDescription.ActionToComplete.Type) {                
                case ActionType.PlantBeanFromHand:
                    CompletePlantBeanFromHandAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ProposeGift:
                    CompleteProposeGiftAction(game, activeplayer, messageManager);
                    break;
                case ActionType.AcceptGift:
                    ActionController.CompleteAcceptGiftAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ChooseCardToGift:
                    CompleteChooseCardToGiftAction(game, activeplayer, messageManager);
                    break;
                case ActionType.PlantBeanFromGift:
                    CompletePlantBeanFromGiftAction(game, activeplayer, messageManager);
                    break;
                case ActionType.DrawBean:
                    CompleteDrawBeanAction(game, activeplayer, messageManager);
                    break;
                case ActionType.DiscardBohnus:
                    CompleteDiscardBohnusAction(game, activeplayer, messageManager);
                    break;
                case ActionType.EvaluateAllBohnus:
                    CompleteEvaluateAllBohnusAction(game, activeplayer, messageManager);
                    break;
                case ActionType.GrantBohnus:
                    CompleteGrantBohnusAction(game, activeplayer, messageManager);
                    break;
                case ActionType.RefillBohnus:
                    CompleteRefillBohnusAction(game, activeplayer, messageManager);
                    break;
                case ActionType.Optional:
                    CompleteOptionalAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ChooseExactCardToGift:
                    ActionController.CompleteChooseExactCardToGiftAction(game, activeplayer, messageManager);
                    break;
                default:
                    throw new Exception("Action of type " + game.RoundDescription.ActionToComplete + " not implemented.");
            }
        }
    }
}
