namespace Ragdoll.Roulette
{
	public partial class Roulette
	{
		/// <summary>
		/// The prize banner's claim buttons: gives the prize, then closes the banner and the roulette.
		/// The ×2 button gives it twice over in a rewarded video's callback.
		/// </summary>
		private void Claim(Item item, bool isDouble = false)
		{
			if (isDouble)
				AdsModel.Instance.ShowVideoForReward(() => GiveAndClose(item, true));
			else
				GiveAndClose(item, false);
		}

		private void GiveAndClose(Item item, bool isDouble)
		{
			GetPrize(item, isDouble);
			CloseBanner(prizeBanner);
			transitions.ActivateSlidePlane(false);
		}
	}
}
