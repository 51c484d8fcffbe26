// Stand-in for UnityEngine.EventSystems: the selection owner and the handler interfaces the scripts implement.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour { }

    // One per scene; the last enabled one is current.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        GameObject m_CurrentSelected;
        bool m_Selecting;


        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        // Deselects the old object and selects the new one: OnDeselect/OnSelect on their handler if it is active and enabled.
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_Selecting || selected == m_CurrentSelected) return;
            m_Selecting = true;
            try
            {
                var data = new BaseEventData(this);
                var old = m_CurrentSelected;
                m_CurrentSelected = selected;
                var d = old != null ? old.GetComponent<IDeselectHandler>() : null;
                if (d != null && Live(d)) d.OnDeselect(data);
                var s = selected != null ? selected.GetComponent<ISelectHandler>() : null;
                if (s != null && Live(s)) s.OnSelect(data);
            }
            finally { m_Selecting = false; }
        }

        static bool Live(object handler)
        {
            var b = handler as Behaviour;
            return b == null || b.enabled && b.gameObject.activeInHierarchy;
        }
    }
}
