// Boot.
using Xunit;

namespace Tests
{
	public class BootTests : GameTest
	{
		[Fact]
		public void FirstRunGoesThroughConsentToTheFirstTutorial()
		{
			Start();
			Assert.Contains("button Accept", Screen());
			// Without a save the consent screen waits: after two seconds the game is still in
			// Boot, and only Accept leads on to the first tutorial.
			Run("wait 2");
			Assert.Equal("Boot", Scene());
			Run("click Accept", "wait 2");
			Assert.Equal("Tutorial 1", Scene());
		}

		[Fact]
		public void FinishedTutorialsGoToTheMenuWithoutAskingConsent()
		{
			FinishedTutorialsSave();
			Start();
			Assert.DoesNotContain("button Accept", Screen());
			Run("wait 2");
			Assert.Equal("Menu", Scene());
		}
	}
}
