// Stand-in for UnityEngine.UIElements (UI Toolkit): a tree of named elements built from a .uxml view,
// inline display styles, events sent to registered callbacks, Button, Label, Slider and UIDocument.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public enum DisplayStyle
    {
        Flex,
        None
    }

    public interface IStyle
    {
        DisplayStyle display { get; set; }
    }

    class InlineStyle : IStyle
    {
        public DisplayStyle display { get; set; }
    }

    public delegate void EventCallback<in TEventType>(TEventType evt);

    public abstract class EventBase
    {
    }

    public class PointerEnterEvent : EventBase
    {
    }

    public class ClickEvent : EventBase
    {
    }

    public class ChangeEvent<T> : EventBase
    {
        public T previousValue { get; set; }
        public T newValue { get; set; }
    }

    public class VisualElement
    {
        readonly List<(Type type, Delegate callback)> callbacks = new List<(Type, Delegate)>();

        public string name { get; set; } = "";
        public IStyle style { get; } = new InlineStyle();
        public VisualElement parent { get; private set; }
        public List<VisualElement> children { get; } = new List<VisualElement>();

        public void Add(VisualElement child)
        {
            child.parent = this;
            children.Add(child);
        }

        public IEnumerable<VisualElement> Descendants() => children.SelectMany(c => new[] { c }.Concat(c.Descendants()));

        // Shown when neither it nor any parent has display None
        public bool displayed => style.display != DisplayStyle.None && (parent == null || parent.displayed);

        public T Q<T>(string name = null) where T : VisualElement =>
            Descendants().OfType<T>().FirstOrDefault(e => name == null || e.name == name);

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback) where TEventType : EventBase =>
            callbacks.Add((typeof(TEventType), callback));

        /// <summary>
        /// Only this element's callbacks for the exact event type run, and at once; Unity's
        /// dispatcher also takes the event through the element's parents in trickle-down and
        /// bubble-up phases.
        /// </summary>
        public void SendEvent(EventBase e)
        {
            foreach (var entry in callbacks.ToList())
            {
                if (entry.type == e.GetType()) entry.callback.DynamicInvoke(e);
            }
        }
    }

    public class TemplateContainer : VisualElement
    {
    }

    public class Label : VisualElement
    {
        public string text { get; set; } = "";
    }

    public class Button : VisualElement
    {
        public string text { get; set; } = "";

        public event Action clicked;

        public Button()
        {
            RegisterCallback<ClickEvent>(_ => clicked?.Invoke());
        }
    }

    public class Slider : VisualElement
    {
        float current;

        public float lowValue { get; set; }
        public float highValue { get; set; } = 10f;

        public float value
        {
            get => current;
            set
            {
                float previous = current;
                SetValueWithoutNotify(value);
                if (current != previous) SendEvent(new ChangeEvent<float> { previousValue = previous, newValue = current });
            }
        }

        public void SetValueWithoutNotify(float newValue) => current = Mathf.Clamp(newValue, lowValue, highValue);

        public void RegisterValueChangedCallback(EventCallback<ChangeEvent<float>> callback) => RegisterCallback(callback);
    }

    // A view read from UXML: each element's name, text, slider range and inline display
    public class VisualTreeAsset : ScriptableObject
    {
        public string uxml;

        public static VisualTreeAsset FromUxml(string uxml)
        {
            var asset = CreateInstance<VisualTreeAsset>();
            asset.uxml = uxml;
            return asset;
        }

        public TemplateContainer CloneTree()
        {
            var root = new TemplateContainer();
            foreach (XElement e in XDocument.Parse(uxml).Root.Elements()) root.Add(Build(e));
            return root;
        }

        static VisualElement Build(XElement e)
        {
            string A(string attribute) => (string)e.Attribute(attribute);
            float F(string attribute, float fallback) => A(attribute) == null ? fallback : float.Parse(A(attribute), CultureInfo.InvariantCulture);
            VisualElement element;
            switch (e.Name.LocalName)
            {
                case "Button":
                    element = new Button { text = A("text") ?? "" };
                    break;
                case "Label":
                    element = new Label { text = A("text") ?? "" };
                    break;
                case "Slider":
                    var slider = new Slider { lowValue = F("low-value", 0f), highValue = F("high-value", 10f) };
                    slider.SetValueWithoutNotify(F("value", 0f));
                    element = slider;
                    break;
                default:
                    element = new VisualElement();
                    break;
            }
            element.name = A("name") ?? "";
            // Of the inline style, only display: none is read; other inline properties, classes
            // and style sheets, which Unity applies, are dropped.
            if ((A("style") ?? "").Replace(" ", "").Contains("display:none")) element.style.display = DisplayStyle.None;
            foreach (XElement child in e.Elements()) element.Add(Build(child));
            return element;
        }
    }

    public class UIDocument : MonoBehaviour
    {
        public VisualTreeAsset visualTreeAsset;
        VisualElement root;

        public VisualElement rootVisualElement => root ??= visualTreeAsset != null ? visualTreeAsset.CloneTree() : new TemplateContainer();
    }
}
