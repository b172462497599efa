// Stand-in for the Unity engine, written for this project from what its scripts call: not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    /// <summary>A button that a click runs while it is enabled and on the screen</summary>
    public class Button : Behaviour
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public Image image
        {
            get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); }
        }

        /// <summary>Selects the button for keyboard navigation, which the host does not have</summary>
        public void Select()
        {
        }

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in listeners)
                {
                    call();
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is loaded at the end of the frame</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.sceneToLoad = sceneBuildIndex;
        }
    }
}
