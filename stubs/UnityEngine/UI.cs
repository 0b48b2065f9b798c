// Stand-in for Unity's engine (UnityEngine.UI and UnityEngine.Events): UI components keep what the
// game sets; nothing is drawn. Button.Click is stand-in API for the host and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (Action call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        RectTransform rect;

        public RectTransform rectTransform
        {
            get
            {
                if (rect == null) rect = gameObject.GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
                return rect;
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();

        // Stand-in API: a player's click; false when the button cannot take it.
        public bool Click()
        {
            if (!interactable || !enabled || !gameObject.activeInHierarchy) return false;
            onClick.Invoke();
            return true;
        }
    }
}
