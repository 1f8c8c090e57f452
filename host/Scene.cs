// The start's scene: the objects Unity's scenes would hold (intro, menu, game screen), with the client's
// MonoBehaviours and their serialized references set as scene loading sets them. Art is a blank
// placeholder: a card is an object named after its bean. Prefabs are kept inactive outside the screen.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using Assets.Scripts.Shared;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;
using _GarvoVoLibs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the scene in code from static helpers that each return what they made, so calls nest.
    /// Make creates a UI object under a parent, Add fetches or adds a component, and Set writes a
    /// field by reflection. Faded, Hidden, Picture, Click, Tweener and Banner give an object its
    /// starting look or its click. Build is the only public method, and Program calls it before the
    /// engine loop.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Parent of every template made by Prefab. Build assigns it before any helper reads it.
        /// </summary>
        private static Transform prefabs;

        // Builds the scene under inactive roots, then activates them: every Awake runs after the references
        // are set, as when Unity loads a scene. The first frame runs the Starts.
        public static void Build()
        {
            // Roots have no parent and no RectTransform and start inactive. Only Managers and
            // Canvas are activated at the end, so the prefab templates and their components never
            // wake.
            prefabs = Root("Prefabs").transform;
            GameObject managers = Root("Managers");
            GameObject canvasObject = Root("Canvas");
            Add<Canvas>(canvasObject);
            Transform canvas = canvasObject.transform;
            // The scaler is kept so GameScreen can hand it to the game screen manager as Scale.
            CanvasScaler scaler = Add<CanvasScaler>(canvasObject);
            // The transition queue sits on the canvas. Its ScreenChanges are filled in last, once
            // the screens it switches exist.
            var transitions = Add<zfTransitionQueueManager>(canvasObject);

            // Managers share one object. The dialog managers built later (yes/no, parental lock,
            // loading blocker, matchmaking) also live here, with only their panels under the
            // canvas, so hiding a panel never deactivates its manager.
            Add<GameHolder>(managers);
            Add<LPManager>(managers);
            Add<SRManager>(managers);
            Add<MessageManager>(managers);
            Add<AIHolder>(managers);
            Add<GameParameters>(managers);
            Add<SoundManager>(managers);
            Add<AccountInformationHolder>(managers);
            Add<AchievementsManager>(managers);
            Add<ProfilePicsRepo>(managers);
            // The replay controls start hidden under Managers. Online later moves them under the
            // game screen, so ReplayManager must already be added here when Online fetches it with
            // GetComponent.
            Add<ReplayManager>(managers).Controls = Hidden(Make("ReplayControls", managers.transform));

            // GameScreen runs first because Online hangs objects under the game screen, and
            // SmallProfile needs the queue for its close button. In Unity UI later siblings draw
            // over earlier ones, so the menu, top bar and dialogs cover the game, and the intro,
            // made last, covers everything.
            MainGameScreenManager game = GameScreen(canvas, scaler);
            CanvasGroup menu = Menu(canvas);
            TopPanel(canvas);
            CanvasGroup profile = SmallProfile(canvas, transitions);
            YesNo(canvas, managers);
            ParentalLock(canvas, managers);
            LoadingBlocker(canvas, managers);
            Online(canvas, managers, game);
            Add<MovementLayerManager>(Make("Moving", canvas));
            GameObject intro = Make("Intro", canvas);
            Add<IntroManagerBase<Game, Player, Statistics>>(intro);
            Add<Image>(Make("Logo", intro.transform));

            // The queue applies every entry whose name matches the finished transition, so
            // "ExitSideBars" both hides the game screen and shows the menu. game.GetComponent
            // finds the group that Faded put on the game screen. Add on the intro creates its
            // first group here, at the default alpha, so the intro stays visible until ToMenu
            // zeroes it.
            transitions.ScreenChanges = new[]
            {
                Change("ToMenu", Add<CanvasGroup>(intro), false),
                Change("PlayStart", game.GetComponent<CanvasGroup>(), true),
                Change("ExitSideBars", game.GetComponent<CanvasGroup>(), false),
                Change("EnterSmallProfile", profile, true),
                Change("ExitSmallProfile", profile, false),
                Change("ToLoadingScreen", menu, false),
                Change("ExitSideBars", menu, true)
            };
            // Managers are activated before the canvas. Nothing built above was active while its
            // references were being filled in, and the managers' components wake before those
            // under the canvas.
            managers.SetActive(true);
            canvasObject.SetActive(true);
        }

        /// <summary>
        /// Builds the game screen, faded (alpha 0, no raycasts) until PlayStart shows it. It holds
        /// two player sides with a HUD and planting fields, the hand, deck, end-turn button, gift
        /// panels and overlays, all wired into the MainGameScreenManager that is returned.
        /// </summary>
        private static MainGameScreenManager GameScreen(Transform canvas, CanvasScaler scaler)
        {
            GameObject screen = Make("Game", canvas);
            Faded(screen);
            var game = Add<MainGameScreenManager>(screen);
            game.Scale = scaler;
            game.ViewPort = (RectTransform)screen.transform;
            Prefabholder prefabholder = Add<Prefabholder>(screen);
            // Must run before the coin manager below copies holder.LocalCoin, or Coin would be set
            // to null.
            Prefabs(prefabholder);

            GameObject fields = Make("Fields", screen.transform);
            game.ScrollContent = (RectTransform)fields.transform;
            GameObject harvestObject = Make("Harvest", screen.transform);
            Add<Image>(harvestObject);
            Add<Animator>(harvestObject);
            var harvest = Add<HarvestDragManager>(harvestObject);
            // The harvest object's drag triggers in either direction. Its dragged token is the
            // template made by HarvestToken.
            harvest.DragTriggerDir = DragTriggerDir.Both;
            harvest.DragPrefab = HarvestToken();

            game.PlantingFieldManagers = new PlantingFieldManager[2];
            game.ScoreTexts = new Text[2];
            game.CopperTexts = new Text[2];
            var glows = new RawImage[2];
            string[] sides = { "Left", "Right" };
            Text remoteCards = null;
            // Index 0 is the local player on the left and index 1 the remote player on the right.
            // Every per-side array here (fields, score and copper texts, glows) keeps that order,
            // and NewTurn and the coin targets read it.
            for (int i = 0; i < 2; i++)
            {
                GameObject hud = Make(sides[i], screen.transform);
                GameObject avatar = Make("Avatar", hud.transform);
                RawImage picture = Add<RawImage>(avatar);
                if (i == 0) game.LocalAvatar = picture; else game.RemoteAvatar = picture;
                // Set writes isLocal whether or not the field is public. Click then adds a Button
                // on the avatar that calls this same component's OnClicked.
                Set(Add<SmallProfileClicked>(avatar), "isLocal", i == 0);
                Click(avatar, avatar.GetComponent<SmallProfileClicked>().OnClicked);
                glows[i] = Add<RawImage>(Make("Glow", avatar.transform));
                game.ScoreTexts[i] = Add<Text>(Make("Score", hud.transform));
                game.CopperTexts[i] = Add<Text>(Make("Copper", hud.transform));
                // Assigned on every pass: null for the left HUD and the Cards text for the right.
                // After the loop it holds the right side's text, which the coin manager
                // dereferences for remoteCardSpawner.
                remoteCards = i == 1 ? Add<Text>(Make("Cards", hud.transform)) : null;

                // Each side gets a second object with the same name, under Fields rather than
                // under the HUD.
                GameObject side = Make(sides[i], fields.transform);
                var manager = Add<PlantingFieldManager>(side);
                manager.isLocal = i == 0;
                var beds = new Transform[3];
                // Three beds per side. Each is a vertical layout and a drop target with Index 0, 1
                // or 2 and that side's manager, and the same transforms fill the manager's Fields
                // in that order.
                for (int f = 0; f < 3; f++)
                {
                    GameObject bed = Make("Field" + f, side.transform);
                    Add<VerticalLayoutGroup>(bed);
                    var drop = Add<CardDropHandler>(bed);
                    drop.Index = f;
                    drop.Manager = manager;
                    drop.Indicator = Add<Image>(bed);
                    beds[f] = bed.transform;
                }
                Set(manager, "Fields", beds);
                Set(manager, "harvest", harvest);
                game.PlantingFieldManagers[i] = manager;
            }
            game.RemoteCards = remoteCards;
            game.DeckCount = Add<Text>(Make("Deck", screen.transform));
            game.DeckSlider = Add<Slider>(Make("DeckBar", screen.transform));

            GameObject hand = Make("Hand", screen.transform);
            var slots = Add<CardSlotsManager>(hand);
            Set(slots, "ActiveCardSlot", Make("ActiveSlot", hand.transform).transform);
            Set(slots, "CardSlot", Make("Slot", hand.transform).transform);
            Set(slots, "BohnusSlot", Make("Bonus", hand.transform).transform);

            GameObject endTurnObject = Make("EndTurn", screen.transform);
            Add<Animator>(endTurnObject);
            Button endTurnButton = Add<Button>(endTurnObject);
            // The button starts not interactable. Its click calls EndTurnButton.EndTurn, and the
            // handler's button field holds the same Button.
            endTurnButton.interactable = false;
            var endTurn = Add<EndTurnButton>(endTurnObject);
            Set(endTurn, "button", endTurnButton);
            endTurnButton.onClick.AddListener(endTurn.EndTurn);
            Click(Make("MenuButton", screen.transform), game.ToMenuView);

            GiftPanel(screen.transform);
            GiftsToPlace(screen.transform);
            GameObject bonusShow = Make("BonusShow", screen.transform);
            Set(Add<BohnusCardManager>(bonusShow), "CardSlot", bonusShow.transform);
            // Coins fly to the score and copper texts of index 0 (local) and index 1 (remote), and
            // remote cards spawn from the right HUD's Cards text. Coin reuses the holder's
            // LocalCoin template, while Penny is a new one.
            var coins = Add<CoinManager>(Make("Coins", screen.transform));
            coins.localCoinTarget = game.ScoreTexts[0].transform;
            coins.localPennyTarget = game.CopperTexts[0].transform;
            coins.remoteCoinTarget = game.ScoreTexts[1].transform;
            coins.remotePennyTarget = game.CopperTexts[1].transform;
            coins.remoteCardSpawner = game.RemoteCards.transform;
            coins.Radius = 100f;
            coins.speed = 2f;
            coins.size = 1f;
            coins.curve = new AnimationCurve();
            coins.Coin = prefabholder.LocalCoin;
            coins.Penny = Prefab("Penny");
            GameObject gameMenu = Make("GameMenu", screen.transform);
            // The game menu, chat and tutorial each start faded through Tweener, and the game
            // screen manager keeps the menu's and the chat's tweeners.
            game.MenuTweener = Tweener(gameMenu);
            Click(Make("Surrender", gameMenu.transform), game.SurrenderClicked);
            Click(Make("ToMenu", gameMenu.transform), game.ToMainMenuClicked);
            GameObject chatObject = Make("Chat", screen.transform);
            game.ChatTweener = Tweener(chatObject);
            var chat = Add<GameChatManager>(chatObject);
            chat.ChatText = Add<Text>(Make("Lines", chatObject.transform));
            // The marker starts hidden. GameChatManager.AddChat turns it on for a new line while
            // the chat is not shown.
            chat.NewMessageMarker = Hidden(Make("NewMessage", chatObject.transform));
            GameObject tutorial = Make("Tutorial", screen.transform);
            // TutorialPanel and NewTurn come after the side loop because they read the left side's
            // fields and score text and the glows made there.
            TutorialPanel(tutorial, game);
            NewTurn(screen.transform, glows);
            Bluff(screen.transform);
            GameOver(screen.transform);

            return game;
        }

        // One card prefab per bean type (in BeanType order), one per bonus card id, coins and the harvest
        // burst.
        private static void Prefabs(Prefabholder holder)
        {
            // cards[i] is the template for bean type i, named by that enum value. The length is
            // BeanType.TYPEAMOUNT, so every value below it gets exactly one card.
            var cards = new GameObject[(int)BeanType.TYPEAMOUNT];
            for (int i = 0; i < cards.Length; i++)
            {
                cards[i] = Prefab(((BeanType)i).ToString());
                // The card's Animator starts disabled, its drag handler knows its bean type, and
                // its gift ribbon image starts disabled.
                Add<Animator>(cards[i]).enabled = false;
                var drag = Add<CardDragHandler>(cards[i]);
                drag.CardType = (BeanType)i;
                Image ribbon = Add<Image>(Make("GiftRibbon", cards[i].transform));
                ribbon.enabled = false;
                Set(drag, "GiftRibbon", ribbon);
            }
            var bonus = new List<GameObject>();
            // One template per card that CreateBonusCardDeck(null) returns. Its Face text joins
            // the sequence with dashes and then adds the value: sequence 1, 2, 3 with value 4
            // reads "1-2-3: 4".
            foreach (BohnusCard card in CardController.CreateBonusCardDeck(null))
            {
                GameObject prefab = Prefab("Bohnus_" + card.Id);
                Add<BohnusDiscard>(prefab);
                Add<Text>(Make("Face", prefab.transform)).text =
                    string.Join("-", card.Sequence.ConvertAll(n => n.ToString()).ToArray()) + ": " + card.Value;
                bonus.Add(prefab);
            }
            // Bohnus and BohnusIcons get the very same array, so cards and icons share templates.
            Set(holder, "Cards", cards);
            Set(holder, "Bohnus", bonus.ToArray());
            Set(holder, "BohnusIcons", bonus.ToArray());
            holder.LocalCoin = Prefab("Coin");
            holder.fxBohnusExplosion = Prefab("Burst");
        }

        private static GameObject HarvestToken()
        {
            GameObject token = Prefab("Token");
            var handler = Add<HarvestTokenHandler>(token);
            handler.GoldPreview = Add<Text>(Make("Gold", token.transform));
            // GoldHarvest is added on the Gold text's own object, so that group fades the preview
            // text. Both it and NoHarvest start at alpha 0.
            handler.GoldHarvest = Add<CanvasGroup>(handler.GoldPreview.gameObject);
            handler.GoldHarvest.alpha = 0f;
            handler.NoHarvest = Add<CanvasGroup>(Make("NoHarvest", token.transform));
            handler.NoHarvest.alpha = 0f;
            return token;
        }

        /// <summary>
        /// Field names are built from the side, e.g. "Local" + "CardTweener". Each side gets a
        /// tweened card area with a holder and a gift drop.
        /// </summary>
        private static void GiftPanel(Transform screen)
        {
            GameObject panel = Make("GiftPanel", screen);
            var gifts = Add<GiftPanelManager>(panel);
            Set(gifts, "TopTweener", Tweener(Make("Top", panel.transform)));
            GameObject center = Make("Center", panel.transform);
            Set(gifts, "CenterTweener", Tweener(center));
            // Eight buttons, one for each of the first eight BeanType values, named after them.
            var buttons = new GiftButton[8];
            for (int i = 0; i < buttons.Length; i++)
            {
                // Copied because a C# for loop shares one variable across passes. A lambda
                // capturing i would see 8 on every click, while type keeps 0 to 7.
                int type = i;
                GameObject buttonObject = Make(((BeanType)i).ToString(), center.transform);
                buttons[i] = Add<GiftButton>(buttonObject);
                // The Button that Click returns and two hidden arrow pictures go into each
                // GiftButton.
                Set(buttons[i], "Button", Click(buttonObject, () => gifts.GiftSelected(type)));
                Set(buttons[i], "OfferArrow", Hidden(Picture(Make("Offer", buttonObject.transform))));
                Set(buttons[i], "OfferedArrow", Hidden(Picture(Make("Offered", buttonObject.transform))));
            }
            Set(gifts, "GiftButtons", buttons);
            foreach (string side in new[] { "Local", "Remote" })
            {
                GameObject cards = Make(side, panel.transform);
                Set(gifts, side + "CardTweener", Tweener(cards));
                Set(gifts, side + "CardHolder", Make("Holder", cards.transform).transform);
                var drop = Add<CardDropHandler>(Make("Drop", cards.transform));
                // Only these two drops set GiftDrop. Their Index is left at its default.
                drop.GiftDrop = true;
                Set(gifts, side + "GiftDrop", drop);
            }
        }

        /// <summary>
        /// Holds the panel for placing gifts: a card list, a discard slot, a transparent darkening
        /// image, a tweened bonus discard, a keep-bonus button and a toggle tween.
        /// </summary>
        private static void GiftsToPlace(Transform screen)
        {
            GameObject panel = Make("GiftsToPlace", screen);
            zfUGUITweener tweener = Tweener(panel);
            var place = Add<GiftsToPlaceManager>(panel);
            Set(place, "content", Make("Cards", panel.transform).transform);
            GameObject discard = Hidden(Make("Discard", panel.transform));
            Discard(discard);
            Set(place, "discard", discard.transform);
            // With this Part, StartTransition("Discard") activates the discard slot and any other
            // transition name deactivates it.
            tweener.Parts = new[] { new zfUGUITweener.Part { Transition = "Discard", Target = discard } };
            GameObject darken = Make("Darken", panel.transform);
            Set(place, "darken", Add<Image>(darken));
            // Black at alpha 0, so the darkening is invisible until its alpha is raised.
            darken.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            GameObject bonus = Make("BonusDiscard", panel.transform);
            Set(place, "bohnusDiscardTween", Tweener(bonus));
            Discard(bonus);
            Set(place, "bohnusDiscard", bonus.transform);
            GameObject keep = Make("KeepBonus", panel.transform);
            CanvasGroup keepGroup = Add<CanvasGroup>(keep);
            // KeepBonus is invisible only through its group's alpha. Its click calls
            // CancelBohnusDiscard.
            keepGroup.alpha = 0f;
            Set(place, "bohnusDiscardButton", keepGroup);
            Click(keep, place.CancelBohnusDiscard);
            GameObject toggle = Make("Toggle", panel.transform);
            // The toggle object's tweener is hideTween, and its click calls TogglePanel.
            Set(place, "hideTween", Tweener(toggle));
            Click(toggle, place.TogglePanel);
        }

        // A drop that takes the cards thrown away (slot -1, which a card with the gift ribbon may not enter).
        private static void Discard(GameObject slot)
        {
            var drop = Add<CardDropHandler>(slot);
            // AcceptDrop starts true on discard slots. The beds keep its default.
            drop.Index = -1;
            drop.AcceptDrop = true;
        }

        /// <summary>
        /// Holds the new-turn overlay: top and bottom banners, the two avatar glows (left local,
        /// right remote) with a yellow glow color, and per side a faded background. Set fills
        /// LeftBackground, LeftTitleTween, LeftNameTween and LeftName, and the same for Right.
        /// </summary>
        private static void NewTurn(Transform screen, RawImage[] glows)
        {
            GameObject overlay = Make("NewTurn", screen);
            var newTurn = Add<NewTurnOverlay>(overlay);
            Set(newTurn, "TopBar", Banner(Make("TopBar", overlay.transform)));
            GameObject bottom = Make("BottomBar", overlay.transform);
            Set(newTurn, "BottomBar", Banner(bottom));
            Set(newTurn, "LeftAvatar", glows[0]);
            Set(newTurn, "RightAvatar", glows[1]);
            Set(newTurn, "glowColor", Color.yellow);
            foreach (string side in new[] { "Left", "Right" })
            {
                GameObject background = Make(side, bottom.transform);
                Set(newTurn, side + "Background", Faded(background));
                Set(newTurn, side + "TitleTween", Banner(Make("Title", background.transform)));
                GameObject name = Make("Name", background.transform);
                Set(newTurn, side + "NameTween", Tweener(name));
                // The name object carries the tweener, its faded group and the Text, so the text
                // fades with it.
                Set(newTurn, side + "Name", Add<Text>(name));
            }
        }

        private static void Bluff(Transform screen)
        {
            // Six banners, Revolver, Stick and Banner for Local and for Remote. Each is set into a
            // field named by joining the two, e.g. LocalRevolver or RemoteBanner.
            GameObject signal = Make("Bluff", screen);
            var bluff = Add<BluffSignal>(signal);
            foreach (string side in new[] { "Local", "Remote" })
            {
                foreach (string part in new[] { "Revolver", "Stick", "Banner" })
                {
                    Set(bluff, side + part, Banner(Make(side + part, signal.transform)));
                }
            }
        }

        private static void GameOver(Transform screen)
        {
            GameObject panel = Make("GameOver", screen);
            // The game-over panel starts faded. Its tweener is found on the panel rather than kept
            // here.
            Tweener(panel);
            var over = Add<GameOverScreen>(panel);
            over.LeftPlayerInfo = PlayerInfo(panel.transform, "Left");
            over.RightPlayerInfo = PlayerInfo(panel.transform, "Right");
            over.ReplayToggle = Add<Toggle>(Make("KeepReplay", panel.transform));
            over.RateButton = Add<Button>(Make("Rate", panel.transform));
            over.QuitButton = Add<Button>(Make("Quit", panel.transform));
        }

        private static EndGamePlayerInfo PlayerInfo(Transform panel, string side)
        {
            GameObject root = Make(side, panel);
            var info = Add<EndGamePlayerInfo>(root);
            info.Avatar = Add<RawImage>(Make("Avatar", root.transform));
            // RankImages is empty. The avatar's own object also gets the ProfileButton, so a click
            // on the picture goes to that button.
            info.RankImages = new Image[0];
            info.PlayerName = Add<Text>(Make("Name", root.transform));
            info.Score = Add<Text>(Make("Score", root.transform));
            info.OldElo = Add<Text>(Make("OldElo", root.transform));
            info.NewElo = Add<Text>(Make("NewElo", root.transform));
            info.Cross = Add<Image>(Make("Lost", root.transform));
            Set(info, "ProfileButton", Add<Button>(info.Avatar.gameObject));
            return info;
        }

        private static CanvasGroup Menu(Transform canvas)
        {
            // The menu is not passed through Faded, so it keeps its group's default alpha. Its
            // main and running-games panels start hidden. In ScreenChanges, ToLoadingScreen hides
            // the menu and ExitSideBars shows it.
            GameObject screen = Make("Menu", canvas);
            var menu = Add<MenuManager>(screen);
            menu.AdditionalBackgrounds = Make("Backgrounds", screen.transform);
            Add<Image>(menu.AdditionalBackgrounds);
            menu.MainPanel = Hidden(Make("MainPanel", screen.transform));
            Click(Make("LocalGame", menu.MainPanel.transform), menu.LocalGameClicked);
            Click(Make("SameDevice", menu.MainPanel.transform), menu.SameDeviceGameClicked);
            Click(Make("Running", menu.MainPanel.transform), menu.RunningClicked);
            menu.RunningPanel = Hidden(Make("RunningPanel", screen.transform));
            menu.RunningGamesList = Add<Text>(Make("Games", menu.RunningPanel.transform));
            Click(Make("Play", menu.RunningPanel.transform), menu.PlayClicked);
            menu.OnlineGamesList = Make("Online", menu.RunningPanel.transform).transform;
            menu.ReplaysList = Make("Replays", menu.RunningPanel.transform).transform;
            // A template for list entries: Prefab's Image plus a Text and a Button.
            menu.EntryPrefab = Prefab("Entry");
            Add<Text>(menu.EntryPrefab);
            Add<Button>(menu.EntryPrefab);
            var tutorial = Add<TutorialMenuManager>(screen);
            // Click returns the Button, which becomes FocusButton. TutorialImage is an Image added
            // on that same object, and "Rules" calls the other entry point, StartTutorial1.
            tutorial.FocusButton = Click(Make("Tutorial", menu.MainPanel.transform), tutorial.StartTutorial);
            tutorial.TutorialImage = Add<Image>(tutorial.FocusButton.gameObject);
            Click(Make("Rules", menu.MainPanel.transform), tutorial.StartTutorial1);
            return Add<CanvasGroup>(screen);
        }

        // The tutorial's speech panel over the game screen: a click on it goes on; Exit leaves the tutorial.
        private static void TutorialPanel(GameObject panel, MainGameScreenManager game)
        {
            Tweener(panel);
            var tutorial = Add<TutorialScreenManager>(panel);
            Click(panel, tutorial.Clicked);
            tutorial.Blocker = Picture(Make("Blocker", panel.transform));
            tutorial.Ute = Picture(Make("Ute", panel.transform));
            tutorial.Content = Add<Text>(Make("Content", panel.transform));
            // The Animators go on the left (local) side's fields object and score text, which the
            // side loop must already have made.
            tutorial.OwnFieldsAnimator = Add<Animator>(game.PlantingFieldManagers[0].gameObject);
            tutorial.OwnGoldAnimator = Add<Animator>(game.ScoreTexts[0].gameObject);
            Click(Make("Exit", panel.transform), tutorial.ExitClicked);
        }

        private static void TopPanel(Transform canvas)
        {
            GameObject panel = Make("TopPanel", canvas);
            var top = Add<BDDTopPanelManager>(panel);
            top.timer = Add<Text>(Make("Timer", panel.transform));
            // The victory button starts hidden. TopPanelManager shows or hides it through
            // SetVictoryState and hides it on every ChangeState.
            top.VictoryButton = Hidden(Make("Victory", panel.transform));
            Click(top.VictoryButton, top.VictoryClicked);
            Click(Make("MatchMaker", panel.transform), top.MatchMakerClicked);
            Click(Make("Back", panel.transform), top.BackClicked);
        }

        // What online games need: the matchmaking panel, push notifications, the next-game button and the
        // replay controls (the loading blocker is built beside the yes/no panel).
        private static void Online(Transform canvas, GameObject managers, MainGameScreenManager game)
        {
            // The matchmaking manager sits on Managers and its panel, hidden, under the canvas.
            // The BeanDozer button runs SearchClicked, which hides the panel again.
            var matchmaking = Add<MatchmakingSelectManager>(managers);
            matchmaking.Panel = Hidden(Make("Matchmaking", canvas));
            Click(Make("BeanDozer", matchmaking.Panel.transform), matchmaking.SearchClicked);
            Add<OneSignalInit>(managers);
            // The next-game button hangs under the game screen, so the game screen's group fades
            // it too. The button itself starts hidden.
            GameObject nextGame = Make("NextGame", game.transform);
            var next = Add<GoToNextGameManager>(nextGame);
            next.Button = Hidden(Make("Button", nextGame.transform));
            Click(next.Button, next.NextClicked);
            next.Count = Add<Text>(Make("Count", next.Button.transform));
            var replay = managers.GetComponent<ReplayManager>();
            // Passing false keeps the controls' local layout values when they move from Managers
            // to the game screen.
            replay.Controls.transform.SetParent(game.transform, false);
            Click(Make("Pause", replay.Controls.transform), replay.Pause);
        }

        private static CanvasGroup SmallProfile(Transform canvas, zfTransitionQueueManager transitions)
        {
            // The profile card starts faded. EnterSmallProfile shows it and the Close button plays
            // ExitSmallProfile; either change lands once the queue's Duration has passed.
            GameObject panel = Make("SmallProfile", canvas);
            var profile = Add<SmallProfileManager>(panel);
            profile.Name = Add<Text>(Make("Name", panel.transform));
            profile.Avatar = Add<RawImage>(Make("Avatar", panel.transform));
            Click(Make("Close", panel.transform), () => transitions.Play("ExitSmallProfile"));
            return Faded(panel);
        }

        private static void YesNo(Transform canvas, GameObject managers)
        {
            // Init shows the panel and switches the Yes and No objects on or off. Each of them has
            // only a Button.
            var yesNo = Add<YesNoActionPanelManager>(managers);
            yesNo.Panel = Hidden(Make("YesNo", canvas));
            yesNo.Text = Add<Text>(Make("Question", yesNo.Panel.transform));
            yesNo.YesButton = Make("Yes", yesNo.Panel.transform);
            Click(yesNo.YesButton, yesNo.YesClicked);
            yesNo.NoButton = Make("No", yesNo.Panel.transform);
            Click(yesNo.NoButton, yesNo.NoClicked);
        }

        // The lock's question with a field for the answer and a button that gives it.
        private static void ParentalLock(Transform canvas, GameObject managers)
        {
            // OkClicked answers -1 for text that is not a whole number. -1 can never match, since
            // the sum is of two numbers of at least 11 each.
            var parentalLock = Add<ParentalLockManager>(managers);
            parentalLock.Panel = Hidden(Make("ParentalLock", canvas));
            parentalLock.Question = Add<Text>(Make("Question", parentalLock.Panel.transform));
            parentalLock.Field = Add<InputField>(Make("Answer", parentalLock.Panel.transform));
            Click(Make("Ok", parentalLock.Panel.transform), parentalLock.OkClicked);
        }

        private static void LoadingBlocker(Transform canvas, GameObject managers)
        {
            // The cancel button is built active, but ShowBlock sets it active only when a cancel
            // text is given. The two objects named "Text" differ only by their parents.
            var blocker = Add<LoadingBlockerManager>(managers);
            blocker.Panel = Hidden(Make("Loading", canvas));
            blocker.Text = Add<Text>(Make("Text", blocker.Panel.transform));
            blocker.CancelButton = Make("Cancel", blocker.Panel.transform);
            blocker.CancelText = Add<Text>(Make("Text", blocker.CancelButton.transform));
            Click(blocker.CancelButton, blocker.CancelClicked);
        }

        private static zfTransitionQueueManager.ScreenChange Change(string transition, CanvasGroup screen, bool shown)
        {
            var change = new zfTransitionQueueManager.ScreenChange();
            change.Transition = transition;
            change.Screen = screen;
            change.Shown = shown;
            return change;
        }

        // A panel that fades in and out with its tweener; it starts out of view.
        private static zfUGUITweener Tweener(GameObject panel)
        {
            // Faded runs first, so every tweened panel has a CanvasGroup, and StartTransition
            // fades its alpha instead of only waiting out Duration.
            Faded(panel);
            return Add<zfUGUITweener>(panel);
        }

        // A tweened panel with a picture of its own (a bar, a banner).
        private static zfUGUITweener Banner(GameObject panel)
        {
            // The Image comes first, then Tweener adds the faded group and the tweener on the same
            // object.
            Add<Image>(panel);
            return Tweener(panel);
        }

        private static CanvasGroup Faded(GameObject panel)
        {
            // Only alpha and raycasts are set, and interactable is left alone. Add reuses an
            // existing group, so a panel faded twice keeps one group.
            CanvasGroup group = Add<CanvasGroup>(panel);
            group.alpha = 0f;
            group.blocksRaycasts = false;
            return group;
        }

        // A button whose onClick calls action (a persistent listener set in the scene).
        private static Button Click(GameObject target, UnityAction action)
        {
            // Add reuses a Button already on the object, and each call adds one more listener, so
            // two Click calls on one object run both actions per click.
            Button button = Add<Button>(target);
            button.onClick.AddListener(action);
            return button;
        }

        private static GameObject Hidden(GameObject go)
        {
            // Deactivates only this object and returns it, so the call can wrap Make or Picture
            // inline.
            go.SetActive(false);
            return go;
        }

        private static GameObject Prefab(string name)
        {
            // A template is a picture under the inactive prefabs root.
            return Picture(Make(name, prefabs));
        }

        private static GameObject Picture(GameObject go)
        {
            Add<Image>(go);
            return go;
        }

        private static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        private static GameObject Make(string name, Transform parent)
        {
            var go = new GameObject(name);
            // The RectTransform is added before parenting, and SetParent with false keeps local
            // values. The object is active itself but stays inactive in the hierarchy while its
            // root is.
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            return go;
        }

        private static T Add<T>(GameObject go) where T : Component
        {
            // GetComponent comes first, so Add returns the existing component of that type, e.g.
            // the CanvasGroup that Faded already put there.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        // Sets a serialized field, private ones too (declared on the type or a base type).
        private static void Set(object target, string field, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // GetField never returns private fields declared on a base type, so the loop walks the
            // type chain with DeclaredOnly. The most derived declaration wins.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo info = t.GetField(field, flags | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            // A misspelled field name stops Build with this ArgumentException. SetValue also
            // throws when the value's type does not fit the field.
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }
    }
}
