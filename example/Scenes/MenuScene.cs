// The "Menu" scene: one canvas whose parts are put together by the builders below, in this order.
using UnityEngine;

namespace Example
{
	public static class MenuScene
	{
		public static void Build()
		{
			Scenes.Camera();
			var canvas = Example.Build.Canvas("Canvas");
			MenuCore.Build(canvas.transform);
			MenuDaily.Build(canvas.transform);
			MenuProgress.Build(canvas.transform);
			Promo.Build(canvas.transform);
		}
	}

	/// <summary>Currencies, shops, the menu's buttons and panels, settings, the character store (J3–J12).</summary>
	public static partial class MenuCore
	{
		public static void Build(Transform canvas) { }
	}
}
