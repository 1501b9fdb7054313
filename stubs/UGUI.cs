// Stand-in for uGUI (UnityEngine.UI, UnityEngine.EventSystems, Canvas, RectTransform) and TextMesh Pro
// (TMPro): components that keep what the scripts and the player set. Layout is not computed.
using UnityEngine.Events;

namespace UnityEngine
{
    // Here a plain component beside the object's Transform, holding the laid-out rectangle
    public class RectTransform : Component
    {
        public Rect rect;
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float currentValue;
        public SliderEvent onValueChanged = new SliderEvent();

        // Listeners hear a change of value
        public float value
        {
            get => currentValue;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == currentValue) return;
                currentValue = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth = -1f;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.MonoBehaviour
    {
        public int value;
    }
}
