// Stand-in for Unity's engine (UnityEngine.UI, .Events, .EventSystems), not Unity: widgets hold their
// values and events call their listeners; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveListener(UnityAction call) => _calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => _calls.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToList()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => _calls.Clear();

        public void Invoke(T0 arg)
        {
            foreach (UnityAction<T0> call in _calls.ToList()) call(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public RaycastResult pointerPressRaycast;
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the screen centre, less the rect's position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera and the rect's pivot, rotation and scale are ignored, and the result is
            // always true, unlike Unity, which projects the point through the camera onto the
            // rect's plane and returns false when it misses.
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f - rect.position.x, screenPoint.y - Screen.height / 2f - rect.position.y);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        /// <summary>
        /// Empty here, while Unity resizes the image's RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool _isOn;

        /// <summary>A click: the new value is set, then the scene's listener runs, then onValueChanged.</summary>
        internal void SetSilently(bool value) => _isOn = value;

        /// <summary>A change calls onValueChanged, as in Unity.</summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        [SerializeField] float _maxValue = 1;
        [SerializeField] float _value;

        internal void SetSilently(float value) => _value = Mathf.Clamp(value, minValue, _maxValue);

        public float maxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }

        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, minValue, _maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition = 1;
    }
}
