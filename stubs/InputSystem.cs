// Stand-in for Unity's Input System package (not the package): assets of action maps and actions that can be
// enabled, and that the host presses and releases.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputActionAsset
    {
        readonly List<InputActionMap> Maps = new List<InputActionMap>();
        public IReadOnlyList<InputActionMap> actionMaps => Maps;

        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name);
            Maps.Add(map);
            return map;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            // Only exact name matches are found here; Unity's lookup is case-insensitive and also
            // accepts an ID.
            InputActionMap map = Maps.Find(m => m.name == nameOrId);
            if (map == null && throwIfNotFound) throw new ArgumentException($"Cannot find action map '{nameOrId}'");
            return map;
        }

        public void Enable() => Maps.ForEach(m => m.Enable());
        public void Disable() => Maps.ForEach(m => m.Disable());
    }

    public class InputActionMap
    {
        readonly List<InputAction> Actions = new List<InputAction>();
        public InputActionMap(string name) { this.name = name; }
        public string name { get; }
        public bool enabled { get; private set; }

        public InputAction AddAction(string name)
        {
            var action = new InputAction(name);
            Actions.Add(action);
            return action;
        }

        public InputAction FindAction(string actionNameOrId) => Actions.Find(a => a.name == actionNameOrId);

        public void Enable()
        {
            enabled = true;
            Actions.ForEach(a => a.Enable());
        }

        public void Disable()
        {
            enabled = false;
            Actions.ForEach(a => a.Disable());
        }
    }

    public class InputAction
    {
        object Value;
        public InputAction(string name) { this.name = name; }
        public string name { get; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        /// <summary>
        /// A stored value of another type gives default here, where Unity throws.
        /// </summary>
        public T ReadValue<T>() where T : struct => Value is T value ? value : default;

        public void Enable()
        {
            if (phase == InputActionPhase.Disabled) phase = InputActionPhase.Waiting;
        }

        /// <summary>Disabling a held action cancels it.</summary>
        public void Disable()
        {
            Release();
            phase = InputActionPhase.Disabled;
        }

        /// <summary>For the host: presses the action with a value; a disabled action ignores it.</summary>
        public void Press(object value)
        {
            if (phase == InputActionPhase.Disabled) return;
            Value = value;
            phase = InputActionPhase.Performed;
            // Only performed is raised here; Unity raises started before performed.
            performed?.Invoke(new CallbackContext { action = this, phase = InputActionPhase.Performed });
        }

        /// <summary>For the host: releases a held action.</summary>
        public void Release()
        {
            if (phase != InputActionPhase.Performed) return;
            Value = null;
            phase = InputActionPhase.Waiting;
            canceled?.Invoke(new CallbackContext { action = this, phase = InputActionPhase.Canceled });
        }

        public struct CallbackContext
        {
            public InputAction action { get; set; }
            public InputActionPhase phase { get; set; }
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }
    }
}
