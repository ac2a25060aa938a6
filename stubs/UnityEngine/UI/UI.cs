// Stand-in for UnityEngine.UI (Graphic, Text, Image, RawImage, Selectable, Button), CanvasGroup and UnityEvent:
// values are kept, listeners are called; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public partial class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public partial class MaskableGraphic : Graphic { }

    public partial class Text : MaskableGraphic
    {
        public string text = "";
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public partial class Selectable : Behaviour
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            if (!interactable) return false;
            // Every CanvasGroup up to the root can block here; Unity stops climbing at a group
            // that has ignoreParentGroups set.
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (!g.interactable) return false;
            return true;
        }
    }

    public partial class Button : Selectable
    {
        public partial class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
    }
}
