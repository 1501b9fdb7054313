// Stand-in for the Input System package (UnityEngine.InputSystem): action maps and actions read from
// an .inputactions file, enabled and disabled, pressed by name by the play host and read by the
// scripts; Mouse.current's position.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        internal static readonly List<InputAction> actions = new List<InputAction>();

        internal static void Reset()
        {
            actions.Clear();
            Mouse.current.position.Set(Vector2.zero);
        }

        // Start of a frame: each action takes its press state and fires its callbacks
        internal static void Update()
        {
            foreach (InputAction action in actions.ToList()) action.Update();
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        public List<InputActionMap> actionMaps = new List<InputActionMap>();

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            using JsonDocument doc = JsonDocument.Parse(json);
            asset.name = doc.RootElement.TryGetProperty("name", out JsonElement n) ? n.GetString() : "";
            foreach (JsonElement m in doc.RootElement.GetProperty("maps").EnumerateArray())
            {
                var map = new InputActionMap { name = m.GetProperty("name").GetString() };
                foreach (JsonElement a in m.GetProperty("actions").EnumerateArray())
                {
                    var action = new InputAction { name = a.GetProperty("name").GetString(), actionMap = map };
                    map.actions.Add(action);
                    InputSystem.actions.Add(action);
                }
                asset.actionMaps.Add(map);
            }
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap map = actionMaps.FirstOrDefault(m => m.name == nameOrId);
            // Names are compared exactly here, so a map's ID or its name in other letter case
            // finds nothing, while the package also accepts an ID and compares names without
            // regard to case.
            if (map == null && throwIfNotFound) throw new ArgumentException($"Cannot find action map '{nameOrId}'");
            return map;
        }

        // "Map/Action", or an action's name in any map
        public InputAction FindAction(string actionNameOrId)
        {
            string[] parts = actionNameOrId.Split('/');
            return actionMaps.Where(m => parts.Length == 1 || m.name == parts[0])
                .SelectMany(m => m.actions).FirstOrDefault(a => a.name == parts[parts.Length - 1]);
        }
    }

    public class InputActionMap
    {
        public string name;
        public List<InputAction> actions = new List<InputAction>();

        public bool enabled => actions.All(a => a.enabled);

        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
        }

        public string name;
        public InputActionMap actionMap;
        public bool enabled { get; private set; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        // The device state: held until released, or pressed for one frame
        bool held, pressOnce, pressed, pressedThisFrame;
        Vector2 heldValue;

        public void Enable() => enabled = true;

        /// <summary>
        /// This clears the press without firing canceled, whereas the package cancels an action in
        /// progress when it is disabled and so raises canceled.
        /// </summary>
        public void Disable()
        {
            enabled = false;
            pressed = pressedThisFrame = false;
        }

        public void Hold(Vector2 value)
        {
            held = true;
            heldValue = value;
        }

        public void Press() => pressOnce = true;

        public void Release() => held = false;

        internal void Update()
        {
            bool down = (held || pressOnce) && enabled;
            // A press by the host is a new press even if the last one has not been released yet
            pressedThisFrame = down && (!pressed || pressOnce);
            bool releasedNow = !down && pressed;
            pressed = down;
            pressOnce = false;
            var context = new CallbackContext { action = this };
            if (pressedThisFrame)
            {
                started?.Invoke(context);
                performed?.Invoke(context);
            }
            else if (releasedNow) canceled?.Invoke(context);
        }

        // A disabled action reads nothing
        public T ReadValue<T>() where T : struct
        {
            object value = typeof(T) == typeof(Vector2) ? (pressed ? heldValue : Vector2.zero) : (object)(pressed ? 1f : 0f);
            return (T)value;
        }

        public bool IsPressed() => pressed;

        public bool WasPressedThisFrame() => pressedThisFrame;
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.action = action;
            reference.name = action.actionMap.name + "/" + action.name;
            return reference;
        }
    }

    public class Vector2Control
    {
        Vector2 state;

        public Vector2 ReadValue() => state;

        public void Set(Vector2 value) => state = value;
    }

    public class Mouse
    {
        /// <summary>
        /// This mouse always exists, while in the package Mouse.current is null when no mouse is
        /// connected.
        /// </summary>
        public static Mouse current { get; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();
    }
}
