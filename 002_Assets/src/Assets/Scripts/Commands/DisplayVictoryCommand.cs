/*
 * Shows the game-over screen for the first Guid in scoreorder and resolves once that screen's
 * promise completes. An empty list makes the List indexer throw ArgumentOutOfRangeException.
 */
using garvoVo.BaseLogic;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
	public class DisplayVictoryCommand : ICommand
	{
		private List<Guid> scoreorder;

		public DisplayVictoryCommand(List<Guid> scoreorder)
		{
			this.scoreorder = scoreorder;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> def = new Deferred<Exception>();
			GameOverScreen.Instance.GameOver(this.scoreorder[0]).Done(delegate()
			{
				def.Resolve();
			});
			return def.Promise();
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
