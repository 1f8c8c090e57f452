/*
 * Lets a card be lifted by the pointer and carried across the screen, then either snapped back or
 * animated into a drop container. OnBeginDrag arms the gesture. OnDrag uses the first movement to
 * decide whether the card is lifted or the movement goes to the enclosing ScrollRect. OnEndDrag
 * snaps the card back unless DragSuccess has accepted the drop. DragSuccess is called from a
 * CardDropHandler's OnDrop, which the event system runs before OnEndDrag, so the success flag is
 * already set when the drag ends; the static draggedObject is what the drop handlers read.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using garvoVo.Logic.BDD.Model;
using System;
using UnityEngine.UI;
using Promises;
using _GarvoVoLibs;
using Assets.Scripts.Shared;
using Assets.Scripts.GameScreen;

public class CardDragHandler : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{

    [HideInInspector]
    public DragState DragState;
    /// <summary>
    /// When set, all three drag callbacks return at once and leave any drag state as it was.
    /// </summary>
    public static bool blockDrag;
    private string currentPlaceTransition = null;
    public int CardIndex;
    public BeanType CardType;
    /// <summary>
    /// The card whose drag began most recently, shared by all cards. It stays set in state Waiting
    /// after the drag ends, and the drop handlers read it.
    /// </summary>
    public static CardDragHandler draggedObject = null;
    public int LastIndex { get; set; }
    public bool HandCard { get; set; }
    /// <summary>
    /// Set by DragSuccess and read in OnEndDrag to choose between snapping back and keeping the
    /// drop. Every drag starts without it, so a refused drop of a card that has been dropped
    /// before snaps back too.
    /// </summary>
    private bool dragsuccess = false;

    /// <summary>
    /// The axis of the first movement that lifts the card. None lets no movement lift it, so the
    /// whole gesture goes to the ScrollRect. A snap-back or an accepted drop sets it to Both, and
    /// the drop handler sets None on a card once it is placed.
    /// </summary>
    public DragTriggerDir DragTriggerDir = DragTriggerDir.None;
    private Transform startParentTransform;
    private Vector3 startPosition;
    private Vector3 startAngles;
    private int startIndex;
    private Vector3 startMousePosition;

    [SerializeField]
    private Image GiftRibbon;

    Vector2 dragSize = new Vector2(139.4f,216.3f);
    Vector2 handSize = new Vector2(99.1f,153.8f);

    public bool GetDragSuccess()
    {
        return dragsuccess;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if( blockDrag ){
            return;
        }
        zfMonoBehaviourSingleton<CardSlotsManager>.Instance.StopPulse();
		// A second pointer cannot take over while another card is still being dragged. Waiting (the
		// state every drag ends in) does not count as busy.
		if( draggedObject != null && draggedObject.DragState != DragState.None && draggedObject.DragState != DragState.Waiting ){
			return;
		}

		startMousePosition = Input.mousePosition;
        DragState = DragState.TriggerDist;
        draggedObject = this;
        // The enclosing ScrollRect takes only the moves of a drag it has seen begin.
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        if( scrollRect != null ){
            scrollRect.SendMessage("OnBeginDrag", eventData );
        }
        if(DragTriggerDir == DragTriggerDir.None) return;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if( blockDrag ){
            return;
        }
        if( draggedObject == null ){
            return;
        }
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        if( DragState == DragState.NoLongClick ){
            if( scrollRect != null ){
                scrollRect.SendMessage("OnDrag", eventData );
            }
            return;
        }
        // Until the pointer has moved DragTriggerDist on one axis, moves go to the ScrollRect. The
        // horizontal test runs first: if the limit were 20 and the move were (25, 30), a Vertical
        // card would turn to NoLongClick and scroll for the rest of the gesture, even though its
        // vertical offset is larger.
        if( DragState == DragState.TriggerDist ){
            Vector3 Distance = Input.mousePosition - startMousePosition;
            if( Math.Abs(Distance.x) >= ParameterHolder.Instance.DragTriggerDist ){
                if( DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Horizontal){
                    StartDragging();
                    DragState = DragState.Dragging;
                } else {
                    DragState = DragState.NoLongClick;
                    if( scrollRect != null ){
                        scrollRect.SendMessage("OnDrag", eventData );
                    }
                }
            } else if( Math.Abs(Distance.y) >= ParameterHolder.Instance.DragTriggerDist ){
                if( DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Vertical){
                    StartDragging();
                    DragState = DragState.Dragging;
                } else {
                    DragState = DragState.NoLongClick;
                    if( scrollRect != null ){
                        scrollRect.SendMessage("OnDrag", eventData );
                    }
                }
            } else {
                if( scrollRect != null ){
                    scrollRect.SendMessage("OnDrag", eventData );
                }
            }
            //check triggerdist
            //if TriggerDir fits to triggered drag, transform so StartDragging, set dragstate = dragging
            // else set dragstate = no long click
            return;
        }
        if( DragState == DragState.Dragging ){
            //follow movement
            Canvas canvas = zfTransitionQueueManager._.GetComponent<Canvas>();
            // The card follows 25 units above the pointer. On a ScreenSpaceCamera canvas the
            // screen point is turned into a world point at the canvas plane distance through the
            // main camera; otherwise screen coordinates are used as the position directly.
            if(canvas.renderMode == RenderMode.ScreenSpaceCamera )
            {
                Vector3 mousePos = Input.mousePosition + new Vector3(0f,25f,0f);
                mousePos.z = canvas.planeDistance;
                transform.position = Camera.main.ScreenToWorldPoint( mousePos );
            }
            else
            {
                transform.position = Input.mousePosition + new Vector3(0f,25f,0f);
            }
        }
    }

    void StartDragging()
    {
        zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
        SoundManager.Instance.Play("Drag");
        dragsuccess = false;
        startParentTransform = transform.parent;
        startPosition = transform.position;
        startIndex = transform.GetSiblingIndex();
        transform.SetParent(MovementLayerManager.Instance.transform,true);
        startAngles = transform.localEulerAngles;
        // The lifted card must not catch raycasts, or it would sit under the pointer and hide the
        // drop targets below it from OnDrop and OnPointerEnter.
        GetComponent<Image>().raycastTarget = false;
        GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
        // Turns to whichever upright angle is nearer: a card at 350 degrees tweens to 360 and
        // turns 10 degrees instead of 350.
        Vector3 targetAngles = startAngles.z > 180 ? Vector3.forward*360f : Vector3.zero;
        Go.to(transform.GetComponent<RectTransform>(), ParameterHolder.Instance.GUIMovementDuration,
            new GoTweenConfig()
            .vector2Prop("sizeDelta", dragSize)
            .localEulerAngles(targetAngles)
        );
        SoundManager.Instance.Play("CardPickup");
        // In the gift planting phase, the current player's field is readied for planting the gift
        // at CardIndex and the other field is disabled. With two local players, fields are found
        // by position in PlayerGuidsSorted.
        if( gameData.Data.GamePhase == GamePhase.GiftPlantingPhase )
        {
            if( gameData.LocalPlayers.Count == 2 )
            {
                MainGameScreenManager.Instance.PlantingFieldManagers[gameData.Data.PlayerGuidsSorted.IndexOf(gameData.Data.CurrentPlayer)].HandPlantingInteraction(
                    gameData.Data.Players[gameData.Data.CurrentPlayer],
                    gameData.Data.GiftsToPlace[gameData.Data.CurrentPlayer][CardIndex] );
                Guid otherPlayer = gameData.Data.PlayerOneID;
                if( otherPlayer == gameData.Data.CurrentPlayer )
                    otherPlayer = gameData.Data.PlayerTwoID;
                MainGameScreenManager.Instance.PlantingFieldManagers[gameData.Data.PlayerGuidsSorted.IndexOf(otherPlayer)].DisableHandPlant();
            }
            else if( gameData.LocalPlayers.Count == 1 )
            {
                MainGameScreenManager.Instance.PlantingFieldManagers[0].HandPlantingInteraction(
                    gameData.Data.Players[gameData.Data.CurrentPlayer],
                    gameData.Data.GiftsToPlace[gameData.Data.CurrentPlayer][CardIndex] );
                MainGameScreenManager.Instance.PlantingFieldManagers[1].DisableHandPlant();
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if( blockDrag ){
            return;
        }
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        if( scrollRect != null ){
            scrollRect.SendMessage("OnEndDrag", eventData );
        }
        // Lifted but not accepted: the card shrinks to hand size and tweens to its start pose. It
        // returns to its old parent and slot only when the tween completes, so it stays Dragging
        // until then and OnBeginDrag on any card is refused meanwhile.
        if( DragState == DragState.Dragging && !dragsuccess ){
            SoundManager.Instance.Play("ReleaseCard");
            Go.to(transform.GetComponent<RectTransform>(), ParameterHolder.Instance.GUIMovementDuration,
                new GoTweenConfig()
                .vector2Prop("sizeDelta", handSize)
            );
            Debug.Log( "----------ANIMATE:   " + transform.localEulerAngles.z + " to " + startAngles.z );

            // A start angle above 180 is made negative, so 350 becomes -10 and the card turns 10
            // degrees from upright rather than 350.
            if( startAngles.z > 180 ) startAngles = Vector3.forward *( startAngles.z - 360f );

            Go.to(transform, ParameterHolder.Instance.GUIMovementDuration,
                new GoTweenConfig()
                .position(startPosition)
                .localEulerAngles(startAngles)
                .onComplete((AbstractGoTween tween)=> {
                    transform.SetParent(startParentTransform);
                    transform.SetSiblingIndex(startIndex);
                    transform.GetComponent<CardDragHandler>().DragTriggerDir = DragTriggerDir.Both;
                    DragState = DragState.Waiting;
                    GetComponent<Image>().raycastTarget = true;
                })
            );

            //snap back to original position 
        } else
        if( !dragsuccess ){
            DragState = DragState.Waiting;
        } else
        {
            DragState = DragState.Waiting;
        }
    }

    /// <summary>
    /// Accepts a drop on targetcontainer, which must carry a CardDropHandler. The returned promise
    /// resolves once the card has settled, or at once if the drop is refused; callers then check
    /// GetDragSuccess.
    /// </summary>
    public Promise DragSuccess(Transform targetcontainer)
    {
        SoundManager.Instance.Play("ReleaseCard");
        Deferred def = new Deferred();
        CardDropHandler dropTargetHandler = targetcontainer.GetComponent<CardDropHandler>();
        // A card showing its gift ribbon may not go to slot -1. The flag stays false, so OnEndDrag
        // snaps the card back.
        if( GiftRibbon != null && dropTargetHandler.Index == -1 && GiftRibbon.enabled )
        {
            dragsuccess = false;
            def.Resolve();
            return def.Promise();
        }
        DragTriggerDir = DragTriggerDir.Both;
        dragsuccess = true;
        // A hidden spawned copy is placed in the container first. Its world position and rotation
        // become the target that the real card tweens to.
        GameObject tempCopy = TrashMan.spawn(gameObject, transform.position, transform.rotation);
        tempCopy.transform.SetParent(transform.parent);
        tempCopy.transform.SetParent(targetcontainer);
        RectTransform rect = tempCopy.transform.GetComponent<RectTransform>();
        rect.anchorMin = Vector2.up;
        rect.anchorMax = Vector2.up;
        rect.pivot=new Vector2(0.5f, 0f);
        // Gift slots use one fixed spot. Other containers stack cards 26.3 lower per card,
        // counting the copy: with two cards already there, childCount is 3 and y is -216.3 - 52.6
        // = -268.9.
        rect.anchoredPosition = dropTargetHandler.GiftDrop ? new Vector2(80f,-162f) : new Vector2(70f,-216.3f-(targetcontainer.childCount-1)*26.3f);
        rect.sizeDelta = dropTargetHandler.GiftDrop ? handSize : dragSize;
        rect.localEulerAngles = Vector3.zero;
        tempCopy.SetActive(false);
        GiftsToPlaceManager.Instance.RearrangeCards();
        Vector3 targetAngle = tempCopy.transform.eulerAngles;
        // Chooses the shorter turn: going from 10 degrees to 350 is a difference of 340, which
        // exceeds 180, so the target becomes -10 and the card turns 20 degrees.
        if( Mathf.Abs(transform.eulerAngles.z%360 - targetAngle.z%360) > 180 ){
            if( transform.eulerAngles.z%360 < targetAngle.z%360 ){
                targetAngle = Vector3.forward * ( targetAngle.z - 360f );
            } else {
                targetAngle = Vector3.forward * ( targetAngle.z + 360f );
            }
        }
        Db.Log(" >>>>>>>>> " + transform.eulerAngles.z + " --> " + targetAngle.z);
        // The container is scrolled first. When the tween ends, the copy is despawned, the real
        // card joins the container, its ribbon is hidden and the promise resolves.
        MainGameScreenManager.Instance.ScrollTo(targetcontainer.childCount).Done(()=>{
            Go.to(this.transform, ParameterHolder.Instance.GUIMovementDuration,
                new GoTweenConfig()
                .position( tempCopy.transform.position )
                .eulerAngles(targetAngle)
                .vector2Prop("sizeDelta", rect.sizeDelta)
                .scale(1f)
                .onComplete( (AbstractGoTween tween) => {
                TrashMan.despawn(tempCopy);
                transform.SetParent(targetcontainer);
                SetGiftMarker(false);
                DragState = DragState.Waiting;
                GetComponent<Image>().raycastTarget = true;
                def.Resolve();
            }));
            
        });
        return def.Promise();
    }

    public void SetGiftMarker( bool show )
    {
        if( GiftRibbon != null ){
            GiftRibbon.enabled = show;
        }
    }
}
