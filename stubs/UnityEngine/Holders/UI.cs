// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): Canvas, CanvasGroup, Font and the UI components Image, Text, Button. Nothing is drawn. Not the real engine.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial class Canvas : Behaviour { public Camera worldCamera { get; set; } }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public partial class Font : Object { }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic : MonoBehaviour { public virtual Color color { get; set; } = Color.white; }

    public partial class Image : Graphic { public Sprite sprite { get; set; } }

    public partial class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }

    public partial class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>As the engine: interactable and no enabled CanvasGroup on the object or above it non-interactable.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public partial class Button : Selectable
    {
        public partial class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// Stand-in for a tap on the button. As on a device, a button that is disabled, on an inactive object,
        /// not interactable, under a non-interactable CanvasGroup, covered by one drawn in front or off the screen takes no tap:
        /// nothing happens and false is returned. Otherwise the button's object becomes EventSystem.current's
        /// selection (if there is one), then onClick is invoked and true returned.
        /// </summary>
        public bool Click()
        {
            if (!this || !isActiveAndEnabled || !IsInteractable() || Covered() || OffScreen()) return false;
            var es = EventSystem.current;
            if (es) es.SetSelectedGameObject(gameObject);
            onClick.Invoke();
            return true;
        }

        /// <summary>
        /// As the engine's raycast: a shown CanvasGroup that blocks raycasts on a later sibling of the button or of
        /// a parent within its Canvas is drawn in front and takes the tap. A group on another button is that button's.
        /// </summary>
        bool Covered()
        {
            var canvas = GetComponentInParent<Canvas>();
            for (var t = transform; canvas && t != canvas.transform; t = t.parent)
                foreach (var s in t.parent.children.Skip(t.parent.children.IndexOf(t) + 1))
                    if (s.GetComponent<CanvasGroup>() is CanvasGroup g && g.isActiveAndEnabled && g.blocksRaycasts && g.alpha > 0
                        && !s.GetComponent<Selectable>()) return true;
            return false;
        }

        /// <summary>
        /// Where the button is: its anchored position and its parents' up to its Canvas, from the screen's centre
        /// (a canvas unit a pixel). A button that a layout or pager has moved past the screen's edge can't be touched.
        /// </summary>
        bool OffScreen()
        {
            var at = Vector2.zero;
            for (var t = transform; t && !t.GetComponent<Canvas>(); t = t.parent)
                if (t is RectTransform r) at += r.anchoredPosition;
            return Mathf.Abs(at.x) > Screen.width / 2f || Mathf.Abs(at.y) > Screen.height / 2f;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class EventSystem : MonoBehaviour
    {
        /// <summary>The last created enabled EventSystem on an active object.</summary>
        public static EventSystem current
        {
            get
            {
                var all = FindObjectsOfType<EventSystem>();
                for (int i = all.Length - 1; i >= 0; i--) if (all[i].enabled) return all[i];
                return null;
            }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}
