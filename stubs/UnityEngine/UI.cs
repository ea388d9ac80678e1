// Stand-in for Unity's UI (UnityEngine.UI): Graphic, MaskableGraphic, Image, CanvasScaler and
// ScrollRect. Nothing is drawn; the components hold their values. A UI component lives on a
// RectTransform (adding one turns the object's Transform into a RectTransform) and a Graphic gets a
// CanvasRenderer. CrossFadeAlpha sets the CanvasRenderer's alpha at once.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The CanvasRenderer added with the graphic.</summary>
        public CanvasRenderer canvasRenderer
        {
            get { return gameObject.GetComponent<CanvasRenderer>(); }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

        internal override void OnAttached()
        {
            if (m_GameObject.GetComponent<CanvasRenderer>() == null)
                PlayerLoop.AddComponent(m_GameObject, typeof(CanvasRenderer));
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }
    }
}

// Stand-in for Unity's event system types (UnityEngine.EventSystems): UIBehaviour, the pointer
// handler interfaces and PointerEventData. EngineDriver.SendPointer calls the handlers.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        internal override bool RequiresRectTransform
        {
            get { return true; }
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class BaseEventData
    {
        internal BaseEventData()
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        Vector2 m_Position;

        internal PointerEventData()
        {
        }

        public Vector2 position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }
    }
}

// Stand-in for Unity's events (UnityEngine.Events): UnityEvent and UnityEvent<T0> with listeners
// (nothing invokes a UnityEvent<T0> here: ScrollRect never scrolls).
// When a component is instantiated, listeners whose target is inside the cloned tree are pointed
// at the clone, as Unity does for persistent listeners.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public abstract class UnityEventBase
    {
        internal System.Collections.Generic.List<System.Delegate> m_Calls = new System.Collections.Generic.List<System.Delegate>();

        internal UnityEventBase CopyRemapped(System.Collections.Generic.Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)System.Activator.CreateInstance(GetType(), true);
            for (int i = 0; i < m_Calls.Count; i++)
            {
                System.Delegate call = m_Calls[i];
                object target;
                if (call.Target != null && map.TryGetValue(call.Target, out target))
                    call = System.Delegate.CreateDelegate(call.GetType(), target, call.Method);
                copy.m_Calls.Add(call);
            }
            return copy;
        }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            if (call != null)
                m_Calls.Add(call);
        }

        public void Invoke()
        {
            System.Delegate[] calls = m_Calls.ToArray();
            for (int i = 0; i < calls.Length; i++)
                ((UnityAction)calls[i])();
        }
    }

    [System.Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            if (call != null)
                m_Calls.Add(call);
        }
    }
}
