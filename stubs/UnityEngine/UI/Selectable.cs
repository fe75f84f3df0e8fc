// Stand-in for UnityEngine.UI's Selectable, Button and ColorBlock (Unity is not available here):
// a click on an active, enabled and interactable button calls the listeners of onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color disabledColor;
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] ColorBlock m_Colors = new ColorBlock { disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] bool m_Interactable = true;

		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Unity's Button answers only a left-button click and also heeds parent CanvasGroups;
			// this stub ignores eventData and checks only these two flags.
			if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
		}
	}
}
