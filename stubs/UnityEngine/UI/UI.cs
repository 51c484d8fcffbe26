// Stand-in for UnityEngine.UI: the controls the scripts read and set, with clicks, selection and typing for the host.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] float m_MatchWidthOrHeight;

        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;

        /// <summary>
        /// Turning interactable off here leaves the current selection as it is, whereas Unity
        /// clears the EventSystem selection when this object holds it.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Makes this the current selection (nothing without an EventSystem, as in Unity).
        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// These bodies are empty, so selection brings no visual change, unlike Unity's Selectable,
        /// which switches to its selected state.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable
    {
        UnityEvent m_OnClick; // listeners are added at run time, so a clone starts with none

        public UnityEvent onClick { get { return m_OnClick ?? (m_OnClick = new UnityEvent()); } }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard }

        [SerializeField] string m_Text = "";
        [SerializeField] ContentType m_ContentType;
        UnityEvent<string> m_OnEndEdit;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public UnityEvent<string> onEndEdit { get { return m_OnEndEdit ?? (m_OnEndEdit = new UnityEvent<string>()); } }
    }
}
