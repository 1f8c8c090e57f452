/*
 * Marks a slot that receives dropped cards and dragged beans, and routes each drop by which drag
 * is running. A bean drag from HarvestDragManager is filtered by tutorial step, slot kind and
 * field owner, then handed to the bean's DragSuccess, with a gold preview on pointer enter and
 * exit under the same filters. A card drag is checked against AcceptDrop and the tutorial and
 * passed to CardDragHandler.DragSuccess. Once that promise resolves with the drop accepted, the
 * drop is reported according to the game phase.
 */
using UnityEngine;
using garvoVo.Logic.BDD.Model;
using UnityEngine.EventSystems;
using garvoVo.Logic.BDD.Controller;
using UnityEngine.UI;
using _GarvoVoLibs;
using Assets.Scripts.GameScreen;

public class CardDropHandler : MonoBehaviour,
    IDropHandler, IPointerEnterHandler, IPointerExitHandler {

    /// <summary>
    /// Index -1 marks the slot handled as discard in the gift planting and draw phases, and the
    /// slot a ribboned card may not enter.
    /// </summary>
    public int Index;
    /// <summary>
    /// Set by ActivateDrop and cleared by DeactivateDrop or by an accepted gift drop. The Indicator
    /// is white while it holds and grey (0.7) when it does not.
    /// </summary>
    public bool AcceptDrop;
    /// <summary>
    /// Gift slots ignore bean drags and place a card in one fixed spot at hand size. They are the
    /// only slots that report a drop in the gifting phase.
    /// </summary>
    public bool GiftDrop;

    public PlantingFieldManager Manager;

    public UnityEngine.UI.Image Indicator;
    private bool highlight = false;
    private bool checkHighlight = false;
    private float highlightColor = 0f;
    private int highlightDirection = 1;

    public void ActivateDrop()
    {
        AcceptDrop = true;
        if( Indicator != null ){
            Go.to( Indicator, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().colorProp("color", new Color(1f,1f,1f,1f)) );
        }
    }

    public void DeactivateDrop()
    {
        AcceptDrop = false;
        if( Indicator != null ){
            Indicator.color = new Color(0.7f,0.7f,0.7f,1f);
        }
    }

    public void StopHighlight(){
        highlight = false;
    }

    void Update()
    {

        if( Indicator != null ){
            if( highlight ){
                // The pulse moves 2 units per second and reverses after passing 1 or 0, so a full
                // bright-dim cycle takes about a second. Lerp clamps the overshoot, giving a range
                // from grey 0.8 to white.
                highlightColor += Time.deltaTime * highlightDirection * 2f;
                if( (highlightColor>1 && highlightDirection==1) || (highlightColor<0 && highlightDirection==-1) ){
                    highlightDirection *= -1;
                }
                Vector3 newcol = Vector3.Lerp( Vector3.one*0.8f, Vector3.one, highlightColor );
                Indicator.color = new Color(newcol.x, newcol.y, newcol.z,1f);
                checkHighlight = true;
            } else 
            if( checkHighlight ){
                if( AcceptDrop ){
                    Go.to( Indicator, ParameterHolder.Instance.GUIMovementDuration*0.5f, new GoTweenConfig().colorProp("color", new Color(1f,1f,1f,1f)) );
                } else {
                    Go.to( Indicator, ParameterHolder.Instance.GUIMovementDuration*0.5f, new GoTweenConfig().colorProp("color", new Color(0.7f,0.7f,0.7f,1f)) );
                }
                checkHighlight = false;
            } else {
                highlightColor = 1f;
                highlightDirection = -1;
            }
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        StopHighlight();
        Db.Log("Drop "+Index);
        Game game = GameHolder.Instance.GetCurrentGameData().Data;
        // A running bean drag takes priority over cards. In the tutorial only step 27 on slot 0
        // passes. With two local players, the field's isLocal must match whether player one is the
        // current player. Slot -1 never takes a bean.
        if( HarvestDragManager.draggedObject != null )
        {
            //MainGameScreenManager instance for tutorial prerequisites
            if( MainGameScreenManager.Instance.InTutorial ){
                if( (MainGameScreenManager.Instance.TutorialStep!=27) || (Index !=0) ){
                    //cancel drop
                    return;
                }
            }
            //Dragging a Bean from stash onto a field
            if(GiftDrop) return;
            if( GameHolder.Instance.GetCurrentGameData().LocalPlayers.Count == 1 && !Manager.isLocal ) return;
            if( GameHolder.Instance.GetCurrentGameData().LocalPlayers.Count == 2 && 
                Manager.isLocal != (game.CurrentPlayer == game.PlayerOneID) ) return;
            if( Index >= 0 ) 
                HarvestDragManager.draggedObject.DragSuccess(Index, Manager);
            return;
        }
        if( !AcceptDrop ) return;
        // Only a card actually being carried counts; one still below the trigger distance or
        // scrolling is ignored.
        if( CardDragHandler.draggedObject == null || CardDragHandler.draggedObject.GetComponent<CardDragHandler>().DragState != DragState.Dragging ) return;
        if( MainGameScreenManager.Instance.InTutorial )
        {
            // Only these pairs pass: step 8 on slot 0, step 11 on slot 1, and step 25 with a
            // garden bean on 0, a blue bean on 2 or a chili bean on -1. Any other drop returns
            // here, so the card snaps back in OnEndDrag.
            if( (MainGameScreenManager.Instance.TutorialStep!=8 || Index!=0) &&
                (MainGameScreenManager.Instance.TutorialStep!=11 || Index!=1) &&
                (MainGameScreenManager.Instance.TutorialStep!=25 || Index!=0 || game.GiftsToPlace[game.CurrentPlayer][CardDragHandler.draggedObject.CardIndex] != BeanType.GardenBean) &&
                (MainGameScreenManager.Instance.TutorialStep!=25 || Index!=2 || game.GiftsToPlace[game.CurrentPlayer][CardDragHandler.draggedObject.CardIndex] != BeanType.BlueBean) &&
                (MainGameScreenManager.Instance.TutorialStep!=25 || Index!= -1 || game.GiftsToPlace[game.CurrentPlayer][CardDragHandler.draggedObject.CardIndex] != BeanType.ChiliBean) ){
                //wrong slot dropped, cancel drop
                return;
            }
        }
        // Step 25 is not advanced by a drop here; every other tutorial step advances before the
        // card animates.
        if( MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep!=25)
        {
            MainGameScreenManager.Instance.AdvanceTutorial();
        }
        CardDragHandler.draggedObject.DragSuccess(transform).Done(()=>{
            // A refused card, such as a ribboned one on slot -1, stops here. Clearing
            // DragTriggerDir on an accepted card keeps it from being lifted again.
            if( !CardDragHandler.draggedObject.GetDragSuccess() )
                return;
            CardDragHandler.draggedObject.DragTriggerDir = DragTriggerDir.None;
            if( game.GamePhase == GamePhase.HandPlantingPhase ){
                Manager.HandPlantingFieldClicked(Index);
            } else
            if( game.GamePhase == GamePhase.GiftPlantingPhase ){
                // The request carries the current player, the gift index and the slot. For slot -1
                // the card object also goes to Discard.
                int cardIndex = CardDragHandler.draggedObject.CardIndex;
                MessageManager.Instance.RequestCompleteInteger2( game.CurrentPlayer, cardIndex, Index );
                if( Index == -1 ){
                    GiftsToPlaceManager.Instance.Discard(CardDragHandler.draggedObject.gameObject);
                }
            } else
            if( game.GamePhase == GamePhase.GiftingPhase && GiftDrop ){
                // The index and origin are copied into locals because the callback runs later and
                // draggedObject is static. The hand or gift panel is rearranged first, and only
                // then is the gift requested.
                int cardIndex = CardDragHandler.draggedObject.LastIndex;
                bool fromHand = CardDragHandler.draggedObject.HandCard;
                if( fromHand ){
                    CardSlotsManager.Instance.RearrangeCards().Done(()=>{
                        Db.Log("Add Gift with Index "+cardIndex+" "+fromHand.ToString());
                        MessageManager.Instance.RequestCompleteIntegerBoolean( game.CurrentPlayer, cardIndex, fromHand );
                    });
                } else {
                    GiftPanelManager.Instance.RearrangeCards(true).Done(()=>{
                        Db.Log("Add Gift with Index "+cardIndex+" "+fromHand.ToString());
                        MessageManager.Instance.RequestCompleteIntegerBoolean( game.CurrentPlayer, cardIndex, fromHand );
                    });
                }
                CardDragHandler.draggedObject.SetGiftMarker(true);
                CardDragHandler.draggedObject.DragTriggerDir = DragTriggerDir.None;
                // One card is given: the drop takes no second one.
                AcceptDrop = false;
            } else
            if( game.GamePhase == GamePhase.DrawPhase ){
                Db.Log("DROP Stuff!!!!!! "+game.GamePhase);
                // The discard is completed before the index is sent, and CardIndex is read from
                // draggedObject only when that promise resolves.
                GiftsToPlaceManager.Instance.CompleteBohnusDiscard().Done( ()=>{
                    MessageManager.Instance.RequestCompleteInteger( GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer, CardDragHandler.draggedObject.CardIndex );
                });
            }
            //Call Action with CardIndex and SlotIndex
        });
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Highlights only for a carried card over a slot that accepts it.
        if( CardDragHandler.draggedObject != null && AcceptDrop && CardDragHandler.draggedObject.DragState == DragState.Dragging )
            highlight = true;

        if( HarvestDragManager.draggedObject != null )
        {
            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            //MainGameScreenManager instance for tutorial prerequisites
            if( MainGameScreenManager.Instance.InTutorial ){
                if( (MainGameScreenManager.Instance.TutorialStep!=27) || (Index !=0) ){
                    //cancel drop
                    return;
                }
            }
            //Dragging a Bean from stash onto a field
            if(GiftDrop) return;
            if( GameHolder.Instance.GetCurrentGameData().LocalPlayers.Count == 1 && !Manager.isLocal ) return;
            if( GameHolder.Instance.GetCurrentGameData().LocalPlayers.Count == 2 && 
                Manager.isLocal != (gameData.Data.CurrentPlayer == gameData.Data.PlayerOneID) ) return;
            // The gold is zero unless CheckSafeRule allows the slot, and a preview shows only for
            // slots 0 and up. OnPointerExit repeats these filters, so each preview has a matching
            // hide.
            int gold = Manager.CheckSafeRule(Index)?GetGoldPreview():0;
            if( Index >= 0 ) 
                HarvestDragManager.draggedObject.ShowPreview(gold, Manager.CheckSafeRule(Index));
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        highlight = false;
        if( HarvestDragManager.draggedObject != null )
        {
            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            //MainGameScreenManager instance for tutorial prerequisites
            if( MainGameScreenManager.Instance.InTutorial ){
                if( (MainGameScreenManager.Instance.TutorialStep!=27) || (Index !=0) ){
                    //cancel drop
                    return;
                }
            }
            //Dragging a Bean from stash onto a field
            if(GiftDrop) return;
            if( GameHolder.Instance.GetCurrentGameData().LocalPlayers.Count == 1 && !Manager.isLocal ) return;
            if( GameHolder.Instance.GetCurrentGameData().LocalPlayers.Count == 2 && 
                Manager.isLocal != (gameData.Data.CurrentPlayer == gameData.Data.PlayerOneID) ) return;
            if( Index >= 0 ) 
                HarvestDragManager.draggedObject.HidePreview();
        }
    }

    /// <summary>
    /// Picks the field owner. Player one is this player unless exactly one player is local, in
    /// which case it is that player; the other player is player two, or player one when the lone
    /// local player is player two. The preview is 0 without a Manager.
    /// </summary>
    public int GetGoldPreview(){
        GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
        Player thisPlayer = gameData.Data.Players[gameData.Data.PlayerOneID];
        if( gameData.LocalPlayers.Count > 0 )
            thisPlayer = gameData.Data.Players[gameData.LocalPlayers[0]];
        Player otherPlayer = gameData.Data.Players[gameData.Data.PlayerTwoID];
        if( gameData.LocalPlayers.Count > 1 )
            thisPlayer = gameData.Data.Players[gameData.Data.PlayerOneID];
        else if( gameData.LocalPlayers.Count>0 && gameData.LocalPlayers[0] == gameData.Data.PlayerTwoID )
            otherPlayer = gameData.Data.Players[gameData.Data.PlayerOneID];
        if( Manager != null ){
            Player fieldOwner = Manager.isLocal ? thisPlayer : otherPlayer;
            return CardController.EvaluateField(Index, fieldOwner, gameData.Data, MessageManager.Instance, true );
        }
        return 0;
    }

}
