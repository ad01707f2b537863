// Stand-in for the engine's UI package (UnityEngine.UI): graphics with a colour, texts, images,
// shadows, and buttons whose onClick the host wires to the game's public methods.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Shadow : Behaviour
    {
        public Color effectColor = Color.black;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Host side: a player's click; it answers only while the button is enabled,
        /// interactable and shown.</summary>
        public bool Click()
        {
            if (!enabled || !interactable || !gameObject.activeInHierarchy) return false;
            onClick.Invoke();
            return true;
        }

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(call => call());
        }
    }
}
