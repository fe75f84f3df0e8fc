// The "MultiReset" scene that an online rematch passes through (ResultsHandler fades to it): MultiRestart
// reloads the last level for both players through Photon, or goes to the menu if the room is gone.
using UnityEngine;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
	public static class Online
	{
		public static void MultiReset()
		{
			Scenes.Camera();
			var canvas = B.Canvas("Canvas");
			var fader = B.Add<FaderToLevel>("Fader", canvas.transform);
			fader.raycaster = canvas.GetComponent<GraphicRaycaster>();
			fader.image = B.Go("FadeImage", fader.transform, typeof(RectTransform));
			fader.image.AddComponent<Image>();
			fader.notDisableImage = true;
			fader.fill = B.Image("LoadingFill", fader.image.transform);
			var restart = B.Add<MultiRestart>("MultiRestart");
			B.Set(restart, "fader", fader);
		}
	}
}
