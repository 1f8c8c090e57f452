/*
 * Starts push notifications when the object starts and sends an opened notification to the
 * matching screen. The handler reads a game Id from the notification's extra data. An empty Id
 * skips the intro, opens the running-games list, or returns to the menu, depending on where the
 * app currently is. A real Id either queues work for after the intro (fetch the game from the
 * server hub and reload it unless the loading block is cancelled) or asks the message manager to
 * switch to that game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using garvoVo.Logic.BDD.Model;
using I2.Loc;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using Assets.Scripts.BDDHubs;

public class OneSignalInit : MonoBehaviour
{
    void Start()
    {
        // With InFocusDisplaying set to None, OneSignal shows nothing for notifications received
        // while the app is in focus. Only opened notifications reach the handler.
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER").InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None).
         HandleNotificationOpened(HandleNotificationOpened).EndInit();
    }

    /// <summary>
    /// Shared by the loading block's cancel button and the hub reply. It is reset each time a
    /// notification is opened.
    /// </summary>
    static bool cancel = false;
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;
        Dictionary<string, object> additionalData = payload.additionalData;

        cancel = false;
        
        // The "Id" entry must exist and hold a Guid string. A missing key throws
        // KeyNotFoundException, and a malformed string throws FormatException.
        Guid gameid = new Guid((string)additionalData["Id"]);

        // The case when the user clicks the notification and the game is closed
        if (gameid == Guid.Empty)
        {
            // Not in the intro scene
            if (!zfMonoBehaviourSingleton<IntroManagerBase<Game, Player, Statistics>>.Instance.acceptcontinue)
            {
                // acceptcontinue being false means the intro is still running, so the intro is
                // skipped.
                Debug.Log("OneSignal SkipAll");
                zfMonoBehaviourSingleton<IntroManagerBase<Game, Player, Statistics>>.Instance.SkipAll();
            }
            // Open game if exists or start a new one
            // The user is on the menu Screen, show running games
            else if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid == Guid.Empty)
            {
                Debug.Log("OneSignal RunningClicked");
                zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.RunningClicked();
            }
            else
            {
                Debug.Log("OneSignal RequestBacktoMenu");
                zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(true);
            }
        }
        else
        {
            if (!zfMonoBehaviourSingleton<IntroManagerBase<Game, Player, Statistics>>.Instance.acceptcontinue)
            {
                Debug.Log("OneSignal SkipAll and load game");
                zfMonoBehaviourSingleton<IntroManagerBase<Game, Player, Statistics>>.Instance.SkipAll();
                // Runs after the intro finishes. It opens the play screen, shows a cancellable
                // loading block and requests the game from the hub.
                zfMonoBehaviourSingleton<IntroManagerBase<Game, Player, Statistics>>.Instance.AfterStartAction = () =>
                {
                    zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.PlayClicked();
                    zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(
                        ScriptLocalization.Get("Loading"),
                        ScriptLocalization.Get("Cancel"),
                        () =>
                        {
                            cancel = true;
                            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                        });
                    garvoVoGameBDDHub hub = MessageManager.GameHub;
                    var sig = new GameSignal();
                    sig.GameId = gameid;

                    hub.Game(sig).Done(reply =>
                    {
                        // Once cancel has been pressed, the reply is ignored and the game holder
                        // is left unchanged.
                        if (cancel) return;
                        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(ScriptLocalization.Get("Loading"));
                        // A new GameData is stored under the id, replacing any existing entry, and
                        // its data is handed to ReloadGame.
                        zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[gameid] = new GameData<Game, Player, Statistics>();
                        zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[gameid].Data = reply.Game;
                        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(ScriptLocalization.Get("Loading"));

                        zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.ReloadGame(
                        zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[gameid].Data);
                    });
                };
            }
            else
            {
                // When the notification names the game already open, nothing is requested here.
                if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid == gameid)
                {
                    //current game will reload game
                }
                else
                {
                    Debug.Log("OneSignal load game");
                    zfMonoBehaviourSingleton<MessageManager>.Instance.RequestChangeGame(gameid);
                }
            }
        }
    }
}
