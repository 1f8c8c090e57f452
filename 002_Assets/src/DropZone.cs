/*
 * Forwards drop, pointer-enter and pointer-exit events from this UI element to the handler in
 * actualDrop, so a drop here acts as a drop on that handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using _GarvoVoLibs;

public class DropZone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {

	public CardDropHandler actualDrop;

	public void OnDrop(PointerEventData eventData)
	{
		Db.Log ("Drop Zone!!!!!!!!!!!!!!!!");
		actualDrop.OnDrop (eventData);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		actualDrop.OnPointerEnter (eventData);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		actualDrop.OnPointerExit (eventData);
	}
}
