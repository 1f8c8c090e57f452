/*
 * Plays the local game from the program's start. Each test feeds typed lines to UserInput and
 * checks the printed screen along with the game state in GameHolder. Play resets the engine loop,
 * builds the scene and sets the menu's random seed, so every run with that seed gets the same
 * deal. Play fails on any "error:" or "not on screen" output, and SavedGameTests reuses it. The
 * static line arrays extend one another, so a test can pick up the seed-1 game against the AI at a
 * later step. Screen lines give object paths with "[button]", "(disabled)" or quoted text;
 * "(meanwhile)" lines follow the final screen.
 */
using System;
using System.Linq;
using garvoVo.Logic.BDD.Model;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace BDD.Tests.Host
{
    /// <summary>
    /// The jobs a user plays from the start: the scene the start builds, and typed lines handed to it as
    /// the program hands them; what the screen shows after each line is what the program prints.
    /// </summary>
    [Collection("Client")]
    public class StartTests
    {
        /// <summary>
        /// Paths name scene objects; a "#2" suffix picks the second of two objects with the same
        /// name.
        /// </summary>
        const string LocalGame = "click Canvas/Menu/MainPanel/LocalGame";
        const string SameDevice = "click Canvas/Menu/MainPanel/SameDevice";
        const string EndTurn = "click Canvas/Game/EndTurn";
        const string Continue = "click Canvas/Game/NewTurn/BottomBar";
        const string Hand = "Canvas/Game/Hand/ActiveSlot/";
        const string Field = "Canvas/Game/Fields/Left/Field";
        const string Gifts = "Canvas/Game/GiftsToPlace/";

        // Seed 1 against the AI: plant, offer a BlueBean, which the AI accepts, give it, place the gifts.
        static readonly string[] OfferBlueBean =
        {
            LocalGame, "drag " + Hand + "GardenBean " + Field + "0", EndTurn,
            "click Canvas/Game/GiftPanel/Center/BlueBean", EndTurn
        };
        /// <summary>
        /// Each array extends the one before. PlaceGifts leaves both gifts placed with the turn
        /// still open, so tests add EndTurn to continue.
        /// </summary>
        static readonly string[] GiveBlueBean = OfferBlueBean.Concat(new[]
        {
            "drag Canvas/Game/GiftPanel/Local/Holder/BlueBean Canvas/Game/GiftPanel/Remote/Drop"
        }).ToArray();
        static readonly string[] PlaceGifts = GiveBlueBean.Concat(new[]
        {
            EndTurn, "drag " + Gifts + "Cards/ChiliBean " + Field + "2",
            "drag " + Gifts + "Cards/GreenBean " + Gifts + "Discard"
        }).ToArray();
        /// <summary>
        /// One test takes only the first three lines, to stop at the confirmation prompt.
        /// </summary>
        static readonly string[] Surrender =
        {
            LocalGame, "click Canvas/Game/MenuButton", "click Canvas/Game/GameMenu/Surrender", "click Canvas/YesNo/Yes"
        };

        // A new run of the program with the menu's games on the given seed, fed the lines; the last screen.
        internal static string Play(int seed, params string[] lines)
        {
            EngineLoop.Reset();
            Scene.Build();
            ((MenuManager)MenuManager.Instance).RandomSeed = seed;
            // Start prints the screen after the intro; with no lines, that screen is what Play
            // returns.
            string screen = UserInput.Start();
            foreach (string line in lines)
            {
                screen = UserInput.Handle(line);
                // Every line must succeed; a test that expects a refusal or an error calls
                // UserInput.Handle itself.
                Assert.DoesNotContain("error:", screen);
                Assert.DoesNotContain("not on screen", screen);
            }
            return screen;
        }

        static GameData<Game, Player, Statistics> Current
        {
            get { return GameHolder.Instance.GetCurrentGameData(); }
        }

        /// <summary>
        /// Me is player one, shown on the left side of the game screen; Opponent is player two,
        /// shown on the right.
        /// </summary>
        static Player Me
        {
            get { return Current.Data.Players[Current.Data.PlayerOneID]; }
        }

        static Player Opponent
        {
            get { return Current.Data.Players[Current.Data.PlayerTwoID]; }
        }

        [Fact]
        public void TheProgramShowsTheIntroThenTheMenu()
        {
            // No Play here, so no seed is set and no line is sent before the first screen is
            // checked.
            EngineLoop.Reset();
            Scene.Build();
            string screen = UserInput.Start();
            Assert.Contains("(meanwhile) Canvas/Intro/Logo", screen);
            Assert.Contains("Canvas/Menu/MainPanel/LocalGame [button]", screen);
            Assert.Contains("Canvas/Menu/MainPanel/SameDevice [button]", screen);
            Assert.DoesNotContain("Canvas/Game/", screen);
        }

        [Fact]
        public void TheMenuStartsALocalGameAgainstTheAI()
        {
            string screen = Play(1, LocalGame);
            // Only player two is an AI, and it is named "AI".
            Assert.Equal(new[] { Current.Data.PlayerTwoID }, Current.AiPlayers);
            Assert.Equal("AI", Opponent.Name);
            Assert.Contains("(meanwhile) Canvas/Game/NewTurn/BottomBar/Right/Name \"Player\"", screen);
            Assert.Contains(Hand + "GardenBean", screen);
            Assert.Contains("Canvas/Game/Right/Cards \"5\"", screen);
            // End turn starts disabled; after one card is planted it becomes enabled, as
            // TheEndTurnButtonEndsThePlanting shows.
            Assert.Contains("Canvas/Game/EndTurn [button] (disabled)", screen);
            Assert.DoesNotContain("Canvas/Menu/MainPanel", screen);
        }

        [Fact]
        public void TheMenuStartsAGameOfTwoPlayersOnOneDevice()
        {
            string screen = Play(1, SameDevice);
            // Both players are local and neither is an AI.
            Assert.Equal(2, Current.LocalPlayers.Count);
            Assert.Empty(Current.AiPlayers);
            // The new-turn overlay waits for a click before the first player's hand is dealt.
            Assert.Contains("Canvas/Game/NewTurn/BottomBar/Right/Name \"Player\"", screen);
            // No hand is dealt until the overlay is clicked.
            Assert.DoesNotContain(Hand, screen);
            screen = UserInput.Handle(Continue);
            Assert.DoesNotContain("Canvas/Game/NewTurn", screen);
            Assert.Contains(Hand + "GardenBean", screen);
        }

        [Fact]
        public void HandCardsArePlantedByDraggingThemOntoAFieldThatTakesTheBean()
        {
            // Seed 1 deals a GardenBean to the front of the hand.
            string screen = Play(1, LocalGame, "drag " + Hand + "GardenBean " + Field + "0");
            Assert.Contains(Field + "0/GardenBean", screen);

            // A GardenBean field refuses a StinkBean: the card stays in the hand.
            screen = UserInput.Handle("drag " + Hand + "StinkBean " + Field + "0");
            Assert.Contains(Hand + "StinkBean", screen);
            Assert.DoesNotContain(Field + "0/StinkBean", screen);

            // Field 1 is empty, so it takes the StinkBean.
            screen = UserInput.Handle("drag " + Hand + "StinkBean " + Field + "1");
            Assert.Contains(Field + "1/StinkBean", screen);
            Assert.Equal(new[] { BeanType.StinkBean }, Me.Fields[1]);
            // After these two plantings the active slot holds no card.
            Assert.DoesNotContain(Hand, screen);
        }

        [Fact]
        public void TheHarvestTokenDraggedOntoAFieldHarvestsIt()
        {
            // Seed 53 deals a StinkBean and then a ChiliBean; the second lands on top of the first
            // in Field0.
            string screen = Play(53, LocalGame, "drag " + Hand + "StinkBean " + Field + "0",
                "drag " + Hand + "ChiliBean " + Field + "0");
            Assert.Contains(Field + "0/ChiliBean", screen);
            // A tap on the token that never becomes a drag leaves no token behind.
            var harvest = UserInput.Find("Canvas/Game/Harvest").GetComponent<HarvestDragManager>();
            var tap = new PointerEventData(EventSystem.current);
            // A begin and an end with no drag in between.
            harvest.OnBeginDrag(tap);
            harvest.OnEndDrag(tap);
            Assert.True(HarvestDragManager.draggedObject == null);
            screen = UserInput.Handle("drag Canvas/Game/Harvest " + Field + "0");
            // The harvest empties Field0 completely and plays the burst animation.
            Assert.DoesNotContain(Field + "0/", screen);
            Assert.Empty(Me.Fields[0]);
            Assert.Contains("(meanwhile) Canvas/Moving/Burst", screen);
            // Replacing ActiveSlot with Slot gives the path of the hand slots outside the active
            // one, where the next card, a BlackEyedBean, is shown.
            Assert.Contains(Hand.Replace("ActiveSlot", "Slot") + "BlackEyedBean", screen);
        }

        [Fact]
        public void TheEndTurnButtonEndsThePlanting()
        {
            string screen = Play(1, LocalGame, "drag " + Hand + "GardenBean " + Field + "0");
            // Removing "\r" lets the check require that the line ends right after "[button]", that
            // is, with no "(disabled)".
            Assert.Contains("Canvas/Game/EndTurn [button]\n", screen.Replace("\r", ""));
            screen = UserInput.Handle(EndTurn);
            // Ending the planting moves the game into the gifting phase; the drafted GreenBean
            // waits in the local holder.
            Assert.Equal(GamePhase.GiftingPhase, Current.Data.GamePhase);
            Assert.Contains("Canvas/Game/GiftPanel/Center/BlueBean [button]", screen);
            Assert.Contains("Canvas/Game/GiftPanel/Local/Holder/GreenBean", screen);
            Assert.Contains("Canvas/Game/EndTurn [button] (disabled)", screen);
        }

        [Fact]
        public void ABeanTypeIsOfferedInTheGiftPanel()
        {
            // Take(4) stops after the BlueBean click, before the EndTurn that sends the offer.
            string screen = Play(1, OfferBlueBean.Take(4).ToArray());
            Assert.Contains("Canvas/Game/GiftPanel/Center/BlueBean/Offer", screen);
            screen = UserInput.Handle(EndTurn);
            Assert.Equal(BeanType.BlueBean, Current.Data.CurrentGiftCard);
            // GiftCards is indexed by the BeanType's int value.
            Assert.Equal(Me.Id, Current.Data.GiftCards[(int)BeanType.BlueBean].OfferReceiver);
            // The AI takes the offer: the offered card waits in its drop for the card given.
            Assert.Contains("Canvas/Game/GiftPanel/Remote/Drop/BlueBean", screen);
        }

        [Fact]
        public void AnOfferIsDeclinedWithAnotherOfferWhoseBluffIsCalled()
        {
            // On one device, each handover shows the new-turn overlay, and Continue closes it.
            string screen = Play(1, SameDevice, Continue, "drag " + Hand + "GardenBean " + Field + "0", EndTurn,
                "click Canvas/Game/GiftPanel/Center/BlackEyedBean", EndTurn, Continue);
            Assert.Equal(Opponent.Id, Current.Data.CurrentPlayer);
            // The type already offered in this gifting phase can no longer be offered.
            Assert.Contains("Canvas/Game/GiftPanel/Center/BlackEyedBean [button] (disabled)", screen);

            // Player 2 declines and offers a GardenBean, which it does not have; Player 1 calls the bluff.
            UserInput.Handle("click Canvas/Game/GiftPanel/Center/GardenBean");
            UserInput.Handle(EndTurn);
            UserInput.Handle(Continue);
            screen = UserInput.Handle(EndTurn);
            Assert.Contains("(meanwhile) Canvas/Game/Bluff/RemoteBanner", screen);
            Assert.Contains("Canvas/Game/Left/Score \"4\"", screen);
            Assert.Contains("Canvas/Game/Right/Score \"2\"", screen);
            // The screen's scores match the coins: Me on the left, Opponent on the right.
            Assert.Equal(new[] { 4, 2 }, new[] { Me.Coins, Opponent.Coins });
            Assert.Contains(Gifts + "Cards/BlueBean", screen);
            // The click that called the bluff has ended the turn: the gifts wait to be placed.
            Assert.Contains("Canvas/Game/EndTurn [button] (disabled)", screen);
        }

        [Fact]
        public void TheAIAskedAboutTheLastTypeOfferedCallsTheBluffAndEndsItsOwnTurn()
        {
            // The EndTurn after planting opens the gifting phase.
            Play(1, LocalGame, "drag " + Hand + "GardenBean " + Field + "0", EndTurn);
            // Every other type has been offered in this gifting phase.
            foreach (GiftCard card in Current.Data.GiftCards.Where(card => card != Current.Data.GiftCards[(int)BeanType.RedBean]))
            {
                // With OfferReceiver set on every gift card except RedBean's, RedBean is the only
                // type still left to offer.
                card.OfferReceiver = Me.Id;
            }
            UserInput.Handle("click Canvas/Game/GiftPanel/Center/RedBean");
            string screen = UserInput.Handle(EndTurn);
            Assert.DoesNotContain("error:", screen);
            // The AI's reply in this case causes no error.
            Assert.True(Opponent.IsAI);
            Assert.Contains("Canvas/Game/Left/Score \"2\"", screen);
            // Calling the bluff ends the AI's turn, and the game moves on to planting the gifts.
            Assert.Equal(GamePhase.GiftPlantingPhase, Current.Data.GamePhase);
        }

        [Fact]
        public void TheExactCardToGiveIsDraggedToTheOpponentsDrop()
        {
            string screen = Play(1, GiveBlueBean);
            // The offered BlueBean and the given one both sit in the drop; the second, marked #2,
            // carries the gift ribbon.
            Assert.Contains("Canvas/Game/GiftPanel/Remote/Drop/BlueBean#2/GiftRibbon", screen);
            Assert.DoesNotContain("Canvas/Game/GiftPanel/Local/Holder/BlueBean", screen);
            Assert.Equal(new[] { BeanType.BlueBean }, Current.Data.GiftsToPlace[Opponent.Id]);
            // The opponent receives the given BlueBean, and Me receives the two drafted cards left
            // over.
            Assert.Equal(new[] { BeanType.ChiliBean, BeanType.GreenBean }, Current.Data.GiftsToPlace[Me.Id]);
        }

        [Fact]
        public void TheDropTakesOneGivenCardOnly()
        {
            // The AI takes the ChiliBean offered from the drafted ChiliBean, ChiliBean and GreenBean.
            string screen = Play(3, LocalGame, "drag " + Hand + "SoyBean " + Field + "0", EndTurn,
                "click Canvas/Game/GiftPanel/Center/ChiliBean", EndTurn,
                "drag Canvas/Game/GiftPanel/Local/Holder/ChiliBean Canvas/Game/GiftPanel/Remote/Drop",
                "drag Canvas/Game/GiftPanel/Local/Holder/ChiliBean Canvas/Game/GiftPanel/Remote/Drop");
            Assert.Contains("Canvas/Game/GiftPanel/Local/Holder/ChiliBean", screen);
            Assert.Equal(new[] { BeanType.ChiliBean }, Current.Data.GiftsToPlace[Opponent.Id]);
        }

        [Fact]
        public void APlayerWhoNamedACardGivesItFromTheHandNotFromTheDraftedGifts()
        {
            // Player 2 declines the BlueBean and names a GreenBean, which Player 1's drafted gifts and
            // Player 2's hand both hold; Player 1 takes it.
            string screen = Play(1, SameDevice, Continue, "drag " + Hand + "GardenBean " + Field + "0", EndTurn,
                "click Canvas/Game/GiftPanel/Center/BlueBean", EndTurn, Continue,
                "click Canvas/Game/GiftPanel/Center/GreenBean", EndTurn, Continue, EndTurn, Continue,
                "drag Canvas/Game/GiftPanel/Local/Holder/GreenBean Canvas/Game/GiftPanel/Remote/Drop");
            Assert.Contains("Canvas/Game/GiftPanel/Local/Holder/GreenBean", screen);
            // The drafted GreenBean stays in the holder; the drop gets no second GreenBean from
            // it.
            Assert.DoesNotContain("Canvas/Game/GiftPanel/Remote/Drop/GreenBean#2", screen);
        }

        [Fact]
        public void TheCardTheAIGivesFromItsDraftedGiftsLeavesNoGapInItsHolder()
        {
            // The AI offers a BlackEyedBean from its ChiliBean, BlackEyedBean and BlueBean.
            Play(1, PlaceGifts.Concat(new[] { EndTurn, "click " + Gifts + "KeepBonus", EndTurn }).ToArray());
            Transform holder = UserInput.Find("Canvas/Game/GiftPanel/Remote/Holder").transform;
            // The ChiliBean is the holder's first child when the offer arrives.
            Transform chili = holder.GetChild(0);
            bool closed = false;
            // Checked every frame. The |= latches true as soon as the ChiliBean, still in the
            // holder, reaches y = -30, even if later frames move it again.
            Action watch = () => closed |= chili.parent == holder && chili.GetComponent<RectTransform>().anchoredPosition.y == -30f;
            EngineLoop.OnFrame += watch;
            try
            {
                // Taken: the AI gives the card from the middle, and the ChiliBean moves down beside the BlueBean.
                Assert.DoesNotContain("error:", UserInput.Handle(EndTurn));
            }
            finally
            {
                // Removing the handler stops it from running in frames of later tests.
                EngineLoop.OnFrame -= watch;
            }
            Assert.True(closed);
        }

        [Fact]
        public void TheGiftsArePlantedOrDiscarded()
        {
            // The EndTurn after giving the card shows the gifts to place: the ChiliBean and the
            // GreenBean.
            string screen = Play(1, GiveBlueBean.Concat(new[] { EndTurn }).ToArray());
            Assert.Contains(Gifts + "Cards/ChiliBean", screen);
            Assert.Contains(Gifts + "Cards/GreenBean", screen);
            UserInput.Handle("drag " + Gifts + "Cards/ChiliBean " + Field + "2");
            screen = UserInput.Handle("drag " + Gifts + "Cards/GreenBean " + Gifts + "Discard");
            Assert.Contains(Field + "2/ChiliBean", screen);
            Assert.DoesNotContain(Gifts + "Cards/", screen);
            Assert.Empty(Current.Data.GiftsToPlace[Me.Id]);
            // The discarded GreenBean ends up on top of the discard pile, its last element.
            Assert.Equal(BeanType.GreenBean, Current.Data.BeanCardDiscard.Last());
        }

        [Fact]
        public void DiscardingOneOfTwoGiftsOfOneBeanLeavesTheOtherToPlace()
        {
            // Seed 3 again: Me receives two ChiliBeans, and the second one, #2, is discarded.
            string screen = Play(3, LocalGame, "drag " + Hand + "SoyBean " + Field + "0", EndTurn,
                "click Canvas/Game/GiftPanel/Center/GreenBean", EndTurn,
                "drag Canvas/Game/GiftPanel/Local/Holder/GreenBean Canvas/Game/GiftPanel/Remote/Drop", EndTurn,
                "drag " + Gifts + "Cards/ChiliBean#2 " + Gifts + "Discard");
            Assert.Contains(Gifts + "Cards/ChiliBean", screen);
            // One ChiliBean is left to place.
            Assert.Equal(new[] { BeanType.ChiliBean }, Current.Data.GiftsToPlace[Me.Id]);
        }

        [Fact]
        public void ANewlyDrawnHandCardShowsNoGiftRibbon()
        {
            // Player 2 counters the BlueBean offer with a SoyBean, which Player 1 takes: Player 1's gifts
            // are that SoyBean (with the ribbon) and the three drafted cards, another SoyBean among them.
            string screen = Play(4, SameDevice, Continue, "drag " + Hand + "GardenBean " + Field + "0", EndTurn,
                "click Canvas/Game/GiftPanel/Center/BlueBean", EndTurn, Continue,
                "click Canvas/Game/GiftPanel/Center/SoyBean", EndTurn, Continue, EndTurn, Continue,
                "drag " + Hand + "SoyBean Canvas/Game/GiftPanel/Remote/Drop", EndTurn, Continue,
                "drag " + Gifts + "Cards/SoyBean#2 " + Gifts + "Discard", "drag " + Gifts + "Cards/BlueBean#2 " + Field + "2",
                "drag " + Gifts + "Cards/SoyBean " + Field + "1", "drag " + Gifts + "Cards/BlueBean " + Field + "2", EndTurn);
            // Requiring the line to end after SoyBean rules out a child path on the same line.
            Assert.Contains("Canvas/Game/Hand/Slot/SoyBean\n", screen.Replace("\r", ""));
            Assert.DoesNotContain("Canvas/Game/Hand/Slot/SoyBean/GiftRibbon", screen);
        }

        [Fact]
        public void AGiftDroppedOnAFieldThatRefusesItGoesBackToTheGiftsToPlace()
        {
            // The AI offers a BlackEyedBean, which is taken and given; a GardenBean field refuses it.
            string screen = Play(1, PlaceGifts.Concat(new[] { EndTurn, "click " + Gifts + "KeepBonus", EndTurn, EndTurn,
                "drag " + Gifts + "Cards/BlackEyedBean " + Field + "0" }).ToArray());
            Assert.Contains(Gifts + "Cards/BlackEyedBean", screen);
            // No card is left in flight; the refused gift returns straight to the gifts to place.
            Assert.DoesNotContain("Canvas/Moving/", screen);
            Assert.Equal(new[] { BeanType.BlackEyedBean }, Current.Data.GiftsToPlace[Me.Id]);
        }

        [Fact]
        public void AGameOfTwoPlayersOnOneDeviceEndsWhenTheOtherPlayerPlacesTheLastGift()
        {
            Play(1, SameDevice, Continue, "drag " + Hand + "GardenBean " + Field + "0", EndTurn,
                "click Canvas/Game/GiftPanel/Center/BlueBean", EndTurn, Continue, EndTurn, Continue,
                "drag Canvas/Game/GiftPanel/Local/Holder/BlueBean Canvas/Game/GiftPanel/Remote/Drop");
            // The deck has run out: these are the game's last gifts, and Player 2 places the last one.
            Current.Data.BeanCardDeck.Clear();
            foreach (string line in new[] { EndTurn, "drag " + Gifts + "Cards/ChiliBean " + Field + "1",
                "drag " + Gifts + "Cards/GreenBean " + Field + "2", EndTurn, Continue,
                "drag " + Gifts + "Cards/BlueBean Canvas/Game/Fields/Right/Field0" })
            {
                // Each line is checked here, because Play's checks apply only to its own lines.
                Assert.DoesNotContain("error:", UserInput.Handle(line));
            }
            string screen = UserInput.Handle(EndTurn);
            Assert.DoesNotContain("error:", screen);
            Assert.Contains("(meanwhile) Canvas/Moving/Burst", screen);
            // The game-over screen shows Me's coins as money with two decimals.
            Assert.Contains("Canvas/Game/GameOver/Left/Score \"$" + Me.Coins + ".00\"", screen);
            Assert.Contains("Canvas/Game/GameOver/Quit [button]", screen);
        }

        [Fact]
        public void ABonusCardIsDiscardedInTheDrawPhase()
        {
            string screen = Play(1, PlaceGifts.Concat(new[] { EndTurn }).ToArray());
            // After PlaceGifts and EndTurn the game is in the draw phase, with a bonus card to
            // keep or discard.
            Assert.Equal(GamePhase.DrawPhase, Current.Data.GamePhase);
            Assert.Contains(Gifts + "Cards/Bohnus_10/Face \"5: 10\"", screen);
            Assert.Contains(Gifts + "KeepBonus [button]", screen);
            screen = UserInput.Handle("drag " + Gifts + "Cards/Bohnus_10 " + Gifts + "BonusDiscard");
            // Only the text before the first "(meanwhile)" is the final screen; the card may still
            // appear in the lines of the animation that follow.
            Assert.DoesNotContain("Bohnus_10", screen.Split(new[] { "(meanwhile)" }, StringSplitOptions.None)[0]);
            Assert.Contains("Canvas/Game/Hand/Bonus/Bohnus_21", screen);
            // The discarded bonus card is gone from Me's bonus hand, and another bonus card is
            // shown instead.
            Assert.DoesNotContain(Me.BohnusCardsHand, card => card.Id == 10);
        }

        [Fact]
        public void ACompletedBonusCardPaysCoinsAndTheNewTurnOverlayAnnouncesTheAI()
        {
            // Seed 53: StinkBean and ChiliBean are planted into Field0, and a BlueBean gift
            // completes the third run.
            string screen = Play(53, LocalGame, "drag " + Hand + "StinkBean " + Field + "0",
                "drag " + Hand + "ChiliBean " + Field + "0",
                EndTurn, "click Canvas/Game/GiftPanel/Center/RedBean", EndTurn,
                "drag Canvas/Game/GiftPanel/Local/Holder/RedBean Canvas/Game/GiftPanel/Remote/Drop", EndTurn,
                "drag " + Gifts + "Cards/BlueBean " + Field + "0");
            // StinkBean, ChiliBean, BlueBean: three runs of one, the bonus card 1-1-1.
            Assert.Contains("(meanwhile) Canvas/Game/BonusShow/Bohnus_13", screen);
            Assert.Contains("(meanwhile) Canvas/Moving/Coin", screen);
            // The completed bonus card pays out, shown through the coin animation, the score and
            // the copper count.
            Assert.Contains("Canvas/Game/Left/Score \"4\"", screen);
            Assert.Contains("Canvas/Game/Left/Copper \"10\"", screen);
            Assert.Equal(13, Me.CompletedBohnusCards.Single().Id);

            screen = UserInput.Handle("drag " + Gifts + "Cards/GreenBean " + Gifts + "Discard");
            screen = UserInput.Handle(EndTurn);
            screen = UserInput.Handle("click " + Gifts + "KeepBonus");
            screen = UserInput.Handle(EndTurn);
            // Once Me's turn is finished, the new-turn overlay announces the AI as the next
            // player.
            Assert.Contains("(meanwhile) Canvas/Game/NewTurn/BottomBar/Left/Name \"AI\"", screen);
        }

        [Fact]
        public void ACoinExplosionStartedWhileAnotherFliesSettlesBoth()
        {
            Play(1, LocalGame);
            bool first = false, second = false;
            Transform origin = CoinManager.Instance.transform;
            // The first explosion gets one 0.1 s frame to begin flying before the second one
            // starts.
            CoinManager.Instance.CoinExplosion(2, 1, origin, true, null, null, Vector3.zero).Done(() => first = true);
            EngineLoop.Frame(0.1f);
            CoinManager.Instance.CoinExplosion(1, 0, origin, false, null, null, Vector3.zero).Done(() => second = true);
            // The empty line lets the program run frames until both promises have settled.
            UserInput.Handle("");
            Assert.True(first);
            Assert.True(second);
        }

        [Fact]
        public void TheGameOverScreenRanksThePlayersAndLeadsBackToTheMenu()
        {
            string screen = Play(1, Surrender);
            Assert.Contains("Canvas/Game/GameOver/Left/Name \"Player\"", screen);
            // Surrendering leaves Me with a score of zero and marked as lost; the AI's score is
            // shown as money.
            Assert.Contains("Canvas/Game/GameOver/Left/Score \"0\"", screen);
            Assert.Contains("Canvas/Game/GameOver/Left/Lost", screen);
            Assert.Contains("Canvas/Game/GameOver/Right/Score \"$3.00\"", screen);
            Assert.DoesNotContain("Canvas/Game/GameOver/Right/Lost", screen);
            screen = UserInput.Handle("click Canvas/Game/GameOver/Quit");
            Assert.Contains("Canvas/Menu/MainPanel/LocalGame [button]", screen);
            Assert.DoesNotContain("Canvas/Game/", screen);
            // Quitting from the game-over screen removes the ended game from GameHolder.
            Assert.Empty(GameHolder.Instance.Games);
        }

        [Fact]
        public void ThePlayerSurrendersFromTheInGameMenu()
        {
            // Take(3) stops at the confirmation prompt, so the game has not ended yet.
            string screen = Play(1, Surrender.Take(3).ToArray());
            Assert.Contains("Canvas/YesNo/Yes [button]", screen);
            Assert.False(Current.Data.MetaGameInfos.GameEnded);
            screen = UserInput.Handle("click Canvas/YesNo/Yes");
            Assert.True(Current.Data.MetaGameInfos.GameEnded);
            // Confirming ends the game and marks Me as having dropped out.
            Assert.True(Me.DroppedOut);
            Assert.DoesNotContain("Canvas/YesNo", screen);
            Assert.Contains("Canvas/Game/GameOver/Quit [button]", screen);
        }

        [Fact]
        public void AClickOnAnAvatarShowsThePlayersSmallProfile()
        {
            string screen = Play(1, LocalGame, "click Canvas/Game/Right/Avatar");
            Assert.Contains("Canvas/SmallProfile/Name \"AI\"", screen);
            // The right avatar belongs to the AI and the left one to this device's own account;
            // Close hides the profile between the two clicks.
            Assert.True(SmallProfileManager.Instance.IsAI);
            screen = UserInput.Handle("click Canvas/SmallProfile/Close");
            Assert.DoesNotContain("Canvas/SmallProfile", screen);
            screen = UserInput.Handle("click Canvas/Game/Left/Avatar");
            Assert.Contains("Canvas/SmallProfile/Name \"Player\"", screen);
            Assert.True(SmallProfileManager.Instance.IsOwnAccount);
        }
    }
}
