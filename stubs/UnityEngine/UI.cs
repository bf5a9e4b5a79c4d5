// Stand-in for Unity's UnityEngine.UI and the pointer part of UnityEngine.EventSystems, only what the
// hub's scripts use. Not Unity's code: nothing is drawn; stubs/Player prints what would show.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public virtual void Select()
        {
            Host.Selected = gameObject;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Scrollbar : Selectable
    {
    }

    public class ScrollRect : Behaviour
    {
        public Scrollbar verticalScrollbar;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Stand-in shaped like Unity's EventTrigger: the pointer-enter and pointer-exit calls that the
    /// inspector wires, raised by the host (Host.Point).
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        public UnityEvent pointerEnter = new UnityEvent();
        public UnityEvent pointerExit = new UnityEvent();
    }
}
