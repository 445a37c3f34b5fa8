// Engine stand-in, not the engine: the UI text, image and button that the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Imitates UI text, image and button; assigning a new text or sprite prints it through Host.
    /// </summary>
    public class Text : Behaviour
    {
        string _text = "";
        public string text { get => _text; set { if (_text != value) Host.Print(name + ": " + value); _text = value; } }
    }

    public class Image : Behaviour
    {
        Sprite _sprite;
        public Sprite sprite
        {
            get => _sprite;
            set { if (_sprite != value) Host.Print(name + " image: " + (value ? value.name : "none")); _sprite = value; }
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        [NonSerialized] public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image => GetComponent<Image>();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void RemoveListener(Action call) => listeners.Remove(call);
            public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
        }
    }
}
