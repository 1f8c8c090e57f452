/*
 * Starts a drag from this object by spawning a harvest token that follows the pointer, and a drop
 * target then reports whether the drop succeeded. A drag starts only when no token is in flight,
 * the tutorial is off or at step 27, Interactable is set and the current player is local. The
 * token starts moving only after the pointer has travelled DragTriggerDist along an axis that
 * DragTriggerDir allows; moving first along a blocked axis turns the gesture into NoLongClick, and
 * the token never moves. On release the token is despawned unless DragSuccess was called.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using garvoVo.Logic.BDD.Model;
using _GarvoVoLibs;
using Assets.Scripts.GameScreen;
using Assets.Scripts.Shared;

public class HarvestDragManager : zfMonoBehaviourSingleton<HarvestDragManager>, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private Vector3 startMousePosition;

	[HideInInspector]
	public DragState DragState;

	public GameObject DragPrefab;
    /// <summary>
    /// Static, so a single token is shared across instances; OnBeginDrag refuses to start a drag
    /// while it is set.
    /// </summary>
    public static HarvestTokenHandler draggedObject;

	public bool Interactable;
	public DragTriggerDir DragTriggerDir = DragTriggerDir.None;
    /// <summary>
    /// Set by the token's DragSuccess and reset at each OnBeginDrag; OnEndDrag reads it to decide
    /// whether to keep or despawn the token.
    /// </summary>
    private bool dragsuccess = false;

	public void OnBeginDrag(PointerEventData eventData)
	{
        if(draggedObject != null)
        {
            return;
        }

        if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep != 27)
        {
            Db.Log("TUTORIAL!");
            return;
        }

		if (!Interactable)
		{
			Db.Log("NOT INTERACTABLE!");
			return;
		}

		if (!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().LocalPlayers.Contains(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.CurrentPlayer))
		{
			Db.Log("NOT YOUR TURN!");
			return;
		}

		startMousePosition = Input.mousePosition;
		DragState = DragState.TriggerDist;
		
		GameObject go = GameObject.Instantiate(DragPrefab);

		draggedObject = go.GetComponent<HarvestTokenHandler>();
		draggedObject.manager = this;
		draggedObject.transform.localScale = Vector3.one;

        dragsuccess = false;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (draggedObject == null)
			return;

		if (DragState == DragState.TriggerDist)
		{
			Vector3 vec = Input.mousePosition - startMousePosition;
			// The horizontal axis is tested first, so a move past the threshold on both axes
			// counts as horizontal.
			if (Math.Abs(vec.x) >= zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragTriggerDist)
			{
				if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Horizontal)
				{
					StartDragging();
					DragState = DragState.Dragging;
				}
				else
				{
					DragState = DragState.NoLongClick;
				}
			}
			else if (Math.Abs(vec.y) >= zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragTriggerDist)
			{
				if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Vertical)
				{
					StartDragging();
					DragState = DragState.Dragging;
				}
				else
				{
					DragState = DragState.NoLongClick;
				}
			}
			return;
		}

		if (DragState == DragState.Dragging)
		{
            // The token is drawn 50 pixels above the pointer so the finger or cursor does not
            // cover it.
            Vector3 offsetpos = new Vector3(0f, 50f, 0f);
			
			Canvas canvas = zfTransitionQueueManager.Instance.GetComponent<Canvas>();
			// In camera mode the screen point is projected onto the canvas plane at planeDistance;
			// otherwise screen coordinates are used as they are.
			if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
			{
				Vector3 mousepos = Input.mousePosition + offsetpos;
				mousepos.z = canvas.planeDistance;
				draggedObject.transform.position = Camera.main.ScreenToWorldPoint(mousepos);
			}
			else
			{
				draggedObject.transform.position = Input.mousePosition + offsetpos;
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// A token dropped outside a field, or that never left the trigger distance, is despawned.
		// On success the token has already despawned itself.
		if (DragState == DragState.Dragging)
		{
            if(dragsuccess)
            {
                DragState = DragState.Waiting;
            }
            else
            {
                Db.Log("Drop Failed...");
                TrashMan.despawn(draggedObject.gameObject);
            }
		}
		else
		{
            if (dragsuccess)
            {
                DragState = DragState.Waiting;
            }
            else
            {
                if (draggedObject != null)
                    TrashMan.despawn(draggedObject.gameObject);
                DragState = DragState.Waiting;
            }
		}

	}

    public void DragSuccess()
    {
        dragsuccess = true;
    }

	private void StartDragging()
	{
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Drag");
		draggedObject.transform.SetParent(MovementLayerManager.Instance.transform, true);
		draggedObject.transform.localScale = Vector3.one;
		// The token stops catching raycasts so the field under the pointer can receive the drop.
		draggedObject.GetComponent<Image>().raycastTarget = false;
	}

	public void SetHarvestPulse(bool animate)
	{
		GetComponent<Animator>().SetBool("Animating", animate);
	}
}
