// Stand-in for Unity's UI package (no registry serves it): only the members src/ and example/ call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Unity's version casts the target graphic to Image.
        /// </summary>
        public Image image => GetComponent<Image>();

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                listeners.ForEach(call => call());
            }
        }
    }
}
