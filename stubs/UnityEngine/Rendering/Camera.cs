// Stand-in for UnityEngine's Camera (Unity is not available here): an orthographic view of
// orthographicSize half-height and the screen's aspect around the camera's position; nothing is drawn.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		/// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var cam in FindObjectsOfType<Camera>())
				{
					if (!cam.enabled) continue;
					if (cam.CompareTag("MainCamera")) return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}
	}
}
