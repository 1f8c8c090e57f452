/*
 * Singleton for the end-turn button. Activate and Deactivate switch the button and its animation,
 * and the gift methods record whether ending the turn must also send a chosen gift or answer a
 * received one. EndTurn, when the button is active and the tutorial allows it, first sends those
 * gift answers, then requests the end of turn through the message manager and deactivates the
 * button.
 */
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BDD.Model;
using UnityEngine;
using UnityEngine.UI;
using _GarvoVoLibs;

public class EndTurnButton : zfMonoBehaviourSingleton<EndTurnButton>
{
	[SerializeField]
	private Button button;

	/// <summary>
	/// sendGift and acceptGift mark which gift message EndTurn must send; accept is the answer
	/// given for a received gift.
	/// </summary>
	private bool sendGift = false;
	private bool acceptGift = false;
	private int currentGift;
	private bool accept;

	public bool Active{get;set;}

	public void Activate()
	{
		Active = true;
		button.interactable = true;
		GetComponent<Animator>().SetBool("Animating",true);
	}

	public void Deactivate()
	{
		Db.Log ("xxxxxxxxxxxx DEACTIVATE");
		Active = false;
		button.interactable = false;
		GetComponent<Animator>().SetBool("Animating",false);
	}

	public void GiftSelected(int giftType)
	{
		Db.Log ("xxxxxxxxx Gift Selected");
		currentGift = giftType;
		sendGift = true;
		accept = false;
		Activate ();
	}

	public void ReAccept()
	{
		if (acceptGift) {
			Db.Log ("xxxxxxxxx ReAccepted");
			sendGift = false;
			accept = true;
			Activate ();
		}
	}

	public void GiftAccepted()
	{
		Db.Log ("xxxxxxxxx Gift Accepted");
		sendGift = false;
		acceptGift = true;
		accept = true;
		Activate ();
	}

	public void EndTurn()
	{
		if (!Active) {
			return;
		}
		if (MainGameScreenManager.Instance.InTutorial) {
			// In the tutorial only steps 12, 18, 22 and 27 may end the turn, and not while a
			// received gift is pending with no gift chosen to send.
			if (MainGameScreenManager.Instance.TutorialStep != 12 &&
				MainGameScreenManager.Instance.TutorialStep != 27 && 
				MainGameScreenManager.Instance.TutorialStep != 18 &&
				MainGameScreenManager.Instance.TutorialStep != 22)
			{
				return;
			}
			else if(acceptGift && !sendGift)
			{
				return;
			}
		}

		// Step 22 does not advance the tutorial here.
		if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep != 22) {
			MainGameScreenManager.Instance.AdvanceTutorial ();
		}
		CardSlotsManager.Instance.StopPulse ();
		SoundManager.Instance.Play ("Click");

		if (acceptGift) {
			Db.Log ("xxxxxxxxx Accept Gift");
			MessageManager.Instance.RequestCompleteBoolean(GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer,accept);
			acceptGift = false;
			if (accept) {
				GiftPanelManager.Instance.AcceptGift ();
			}
		}

		if (sendGift) {
			Db.Log ("xxxxxxxxx Send Gift");
			MessageManager.Instance.RequestCompleteInteger(GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer,currentGift);
			sendGift = false;
		}

		MessageManager.Instance.RequestEndTurn (GameHolder.Instance.GetCurrentGameData().Data.CurrentPlayer);
		Deactivate ();
	}

	private void Update()
	{

	}
}
