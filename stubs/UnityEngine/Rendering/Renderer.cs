// Stand-in for UnityEngine's Renderer, SpriteRenderer, LineRenderer, TrailRenderer and
// UnityEngine.Rendering.ShadowCastingMode (Unity is not available here): nothing is drawn; the settings
// are kept, Renderer.material gives the renderer its own copy as in Unity, and a renderer that enters or
// leaves every camera's view gets OnBecameVisible / OnBecameInvisible.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		static Material s_Default;
		[SerializeField] bool m_Enabled = true, m_ReceiveShadows = true;
		[SerializeField] Material[] m_Materials;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;
		[SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
		bool visible;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }

		Material[] Shared { get { return m_Materials ?? (m_Materials = new[] { s_Default ?? (s_Default = new Material { name = "Default-Material" }) }); } }

		/// <summary>Reading it makes the first material this renderer's own copy, once.</summary>
		public Material material
		{
			get { return Own(0); }
			set { if (Shared.Length == 0) m_Materials = new[] { value }; else m_Materials[0] = value; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < Shared.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}

		Material Own(int i)
		{
			if (i >= Shared.Length || m_Materials[i] == null) return null;
			if ((object)m_Materials[i].owner != this)
				m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)", owner = this };
			return m_Materials[i];
		}

		/// <summary>Half the renderer's size in world units around its position.</summary>
		internal virtual Vector2 Extents() { return Vector2.zero; }

		/// <summary>Once a frame: the renderer is seen when its box overlaps an orthographic camera's view.</summary>
		internal void UpdateVisibility(List<Camera> cameras)
		{
			bool shown = m_Enabled && gameObject.activeInHierarchy && cameras.Exists(Sees);
			if (shown == visible) return;
			visible = shown;
			if (m_Enabled && gameObject.activeInHierarchy)
				gameObject.SendMessage(shown ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
		}

		bool Sees(Camera cam)
		{
			Vector3 p = transform.position, c = cam.transform.position;
			Vector2 e = Extents();
			float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
			return Mathf.Abs(p.x - c.x) <= w + e.x && Mathf.Abs(p.y - c.y) <= h + e.y;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_FlipX;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }

		internal override Vector2 Extents()
		{
			if (m_Sprite == null) return Vector2.zero;
			Vector3 s = transform.lossyScale;
			return new Vector2(Mathf.Abs(s.x) * m_Sprite.rect.width, Mathf.Abs(s.y) * m_Sprite.rect.height) / (2f * m_Sprite.pixelsPerUnit);
		}
	}

	public sealed class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };
		[SerializeField] Gradient m_Gradient = new Gradient();
		[SerializeField] float m_StartWidth = 1f;

		public int positionCount
		{
			get { return m_Positions.Count; }
			set
			{
				while (m_Positions.Count > value) m_Positions.RemoveAt(m_Positions.Count - 1);
				while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
			}
		}
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public void SetPositions(Vector3[] positions)
		{
			for (int i = 0; i < positions.Length && i < m_Positions.Count; i++) m_Positions[i] = positions[i];
		}
		public Gradient colorGradient { get { return m_Gradient; } set { m_Gradient = value; } }
		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
	}

	public sealed class TrailRenderer : Renderer
	{
		/// <summary>No trail points are recorded here, so there are none to remove.</summary>
		public void Clear() { }
	}
}
