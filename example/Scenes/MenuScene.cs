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
}
