// Stand-in for Unity's built-in components and assets (UnityEngine, UnityEngine.UI,
// UnityEngine.Events): renderers, sprites, text, audio, WWW and the UI controls, with the members
// the game calls. Nothing is drawn: state is kept, and a played sound is printed.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class MeshRenderer : Renderer { }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        public string state = "";
        public void Play(string stateName) => state = stateName;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + (clip ? clip.name : "none"));
    }

    /// <summary>Reads file: URLs (a PNG's size becomes the texture); any other URL ends in an error.</summary>
    public class WWW : YieldInstruction
    {
        public string error { get; private set; }
        public Texture2D texture { get; private set; }

        public WWW(string url)
        {
            try
            {
                if (!url.StartsWith("file:")) throw new IOException("no connection to " + new Uri(url).Host);
                var bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                texture = new Texture2D(Big(bytes, 16), Big(bytes, 20)) { name = Path.GetFileNameWithoutExtension(url) };
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        static int Big(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => new List<UnityAction>(listeners).ForEach(l => l());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => new List<UnityAction<T0>>(listeners).ForEach(l => l(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Button : Behaviour
    {
        public SpriteState spriteState;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    /// <summary>The group that its toggles name: one of them is on, and turning another on turns it off.</summary>
    public class ToggleGroup : Behaviour { }

    public class Toggle : Behaviour
    {
        bool on;
        public ToggleGroup group;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

        /// <summary>A change fires onValueChanged; in a group, the one that is on is turned off only by turning another on.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value || (!value && group)) return;
                if (value && group)
                    foreach (Toggle other in FindObjectsOfType(typeof(Toggle)))
                        if (other != this && other.group == group && other.on) other.Change(false);
                Change(value);
            }
        }

        void Change(bool value)
        {
            on = value;
            onValueChanged.Invoke(value);
        }
    }
}
