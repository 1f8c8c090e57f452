using UnityEngine;

using garvoVo.BaseLogic;
using garvoVo.Logic.BDD.Model;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.BDD.Model.AdditionalData;
using garvoVo.BaseLogic.Enums;
using Promises;
using garvoVo.Logic.BDD.Controller;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
	/// <summary>
	/// Start command for the tutorial. Its message text is always empty.
	/// </summary>
	public class DisplayStartTutorialCommand : ICommand
	{

		public DisplayStartTutorialCommand()
		{

		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
