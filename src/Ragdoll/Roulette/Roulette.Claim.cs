namespace Ragdoll.Roulette
{
	public partial class Roulette
	{
		/// <summary>
		/// The prize banner's claim buttons: closes the banner, gives the prize (twice over for the
		/// ×2 button) and closes the roulette.
		/// </summary>
		private void Claim(Item item, bool isDouble = false)
		{
			CloseBanner(prizeBanner);
			GetPrize(item, isDouble);
			transitions.ActivateSlidePlane(false);
		}
	}
}
