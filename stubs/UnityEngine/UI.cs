// Stand-in for Unity's UI and media components (Text, Image, Button, InputField, Animator, AudioSource,
// Sprite, AudioClip, Texture2D) and UnityEvent; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }
}

namespace UnityEngine
{
    public class Sprite : Object
    {
        public string path;
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored here; Unity uses them to cut and anchor the sprite.
            return new Sprite { name = texture.name, texture = texture };
        }
    }

    public class AudioClip : Object
    {
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        public void Update(float deltaTime) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string value = "";
        readonly List<UnityAction> dirtyCallbacks = new List<UnityAction>();

        /// <summary>Setting the text marks its vertices dirty, which calls the registered callbacks.</summary>
        public string text
        {
            get { return value; }
            set
            {
                this.value = value ?? "";
                foreach (UnityAction a in dirtyCallbacks.ToArray()) a();
            }
        }

        public void RegisterDirtyVerticesCallback(UnityAction action) { dirtyCallbacks.Add(action); }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        public void SetNativeSize() { }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
