// J3–J12: the menu, coins, souls, energy, shops, settings, the character store and starting a match.
using Ragdoll.Menu;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuTests : GameTest
	{
		/// <summary>A returning player's game, in the menu, with the errors logged so far counted.</summary>
		protected int StartInMenu()
		{
			FinishedTutorialsSave();
			Start();
			Run("wait 3");
			Assert.Equal("Menu", Scene());
			return Debug.errorCount;
		}

		[Fact]
		public void TheMenuLoadsWithItsCurrenciesAndSettingsAndRunsWithoutErrors()
		{
			int errors = StartInMenu();
			var canvas = GameObject.Find("Canvas");
			Assert.NotNull(canvas.GetComponentInChildren<Menu>(true));
			Assert.NotNull(canvas.GetComponentInChildren<CoinsHandler>(true));
			Assert.NotNull(canvas.GetComponentInChildren<SoulsHandler>(true));
			Assert.NotNull(canvas.GetComponentInChildren<EnergyHandler>(true));
			Assert.NotNull(canvas.GetComponentInChildren<GameSettingsMenu>(true));
			Run("wait 5");
			var screen = Screen();
			Assert.Contains("text CoinsText: 500", screen);
			Assert.Contains("text EnergyText: 5", screen);
			Assert.Equal(errors, Debug.errorCount);
		}
	}
}
