/*
 * Harvest token that, when dropped on a planting field, re-enables dragging on its manager, marks
 * the drag successful, asks the field manager to evaluate that field and despawns itself; it can
 * also preview the gold a harvest would give.
 */
using UnityEngine;
using UnityEngine.UI;
using _GarvoVoLibs;

public class HarvestTokenHandler : MonoBehaviour {

	public HarvestDragManager manager;

	public Text GoldPreview;

	public CanvasGroup GoldHarvest;
	public CanvasGroup NoHarvest;

	public void DragSuccess(int Index, PlantingFieldManager Manager)
	{
        Db.Log("Dropped on " + Index);
        MonoBehaviourSingleton<SoundManager>.Instance.Play("Drop");

		manager.DragTriggerDir = DragTriggerDir.Both;
		manager.DragSuccess();
		manager.DragState = DragState.Waiting;

		GetComponent<Image>().raycastTarget = true;

        Manager.EvaluateFieldClicked(Index);

        TrashMan.despawn(this.gameObject);
	}

	public void ShowPreview(int gold, bool canHarvest)
	{
		if(canHarvest)
		{
			GoldPreview.text = "+" + gold;
			GoldHarvest.alpha = 1f;
		}
		else
		{
			NoHarvest.alpha = 1f;
		}
	}

	public void HidePreview()
	{
		GoldHarvest.alpha = 0;
		NoHarvest.alpha = 0;
	}
}
