/*
 * Fills one player's row on the end-of-game screen with avatar, name, old and new rating, rank
 * badge and score, and wires the profile button to open that player's small profile. Lost scales
 * the cross up and resolves its promise when the tween ends. Setup shrinks the cross to zero, so
 * it should run before Lost.
 */
using System;
using ChaosLogic.Util;
using garvoVo.Logic.BDD.Model;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Promises;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;
using Assets.Scripts.GameScreen;
using UnityEngine.Events;

public class EndGamePlayerInfo : MonoBehaviour
{
    public RawImage Avatar;
    public Image[] RankImages;
	public Text Score;
	public Text PlayerName;
	public Text OldElo;
	public Text NewElo;
	public Image Cross;

	[SerializeField]
	private Button ProfileButton;

	public void Setup(Player player)
	{
		// The avatar is set whenever the picture arrives, which can be after Setup has returned.
		ProfilePicsRepo.Instance.GetProfilePic(player.ImageUrl).Done(delegate (zfTuple<string, Texture2D> tuple) {
			Avatar.texture = tuple.Item2;
		});

		string name = player.Name;
		// Everything from the first '(' onward is cut, so "Bob (2)" is shown as "Bob ".
		if (name.Contains("("))
		{
			name = name.Split('(')[0];
		}
		PlayerName.text = name;

		// -1 matches no index, so every rank image stays hidden when there is no rating result for
		// this player.
		int rankIndex = -1;
		var elo = GameHolder.Instance.GetCurrentGameData().Data.NetworkGameInfos == null ? null :
			GameHolder.Instance.GetCurrentGameData().Data.NetworkGameInfos.EloMatchResults;

		var result = elo == null ? null : elo.FirstOrDefault(res => res.AccountId == player.Id);
		if (result != null)
		{
			OldElo.text = result.CurrentPlayerRank.PublicRating.ToString();
			NewElo.text = result.NewPlayerRank.PublicRating.ToString();
			// The rank number is read from the fifth character of the rank name onward; for
			// example "Rank3" gives 3, which enables only RankImages[3].
			rankIndex = Convert.ToInt32(result.NewPlayerRank.RankName.Substring(4));
		}
		else
        {
            OldElo.text = string.Empty;
            NewElo.text = string.Empty;
        }

        for (int i = 0; i < RankImages.Length; i++)
        {
            RankImages[i].enabled = i == rankIndex;
        }

        // A player who dropped out shows 0 with no dollar sign; others show two decimals, e.g.
        // 12.5 as $12.50.
        if (player.DroppedOut)
        {
            Score.text = "0";
        }
        else
            Score.text = "$" + player.ScorePlayer().ToString("0.00");

		// The listener of an earlier Setup is dropped, so a click opens only this player's profile.
		ProfileButton.onClick.RemoveAllListeners();
		ProfileButton.onClick.AddListener(()=>{
			zfMonoBehaviourSingleton<SmallProfileManager>._.Init(GameHolder.Instance.GetCurrentGameData().AiPlayers.Contains(player.Id), GameHolder.Instance.GetCurrentGameData().IsLocal, player.Id, player.Name, player.ImageUrl, player.Id == zfMonoBehaviourSingleton<AccountInformationHolder>._.Id, true, false);
			zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile");
		});

		Cross.rectTransform.localScale = Vector3.zero;
	}

	public Promise Lost()
	{
		Deferred def = new Deferred();
		Go.to(Cross.transform,ParameterHolder.Instance.GUIMovementDuration,new GoTweenConfig().scale(1f,false).onComplete((tween)=>{
			def.Resolve();
		}));
		return def.Promise();
	}
}
