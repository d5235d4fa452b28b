// The example's building blocks: objects named after the fields that hold them, blank placeholder art.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PlayerHost
{
    /// <summary>
    /// Static helpers that build UI objects and placeholder assets in code. Obj is the base: it
    /// creates a named GameObject, optionally parents it, and optionally deactivates it. The other
    /// builders call Obj and add components to the result. Persistent builds a named object only if
    /// no active object with that name is found, then keeps it across scene loads.
    /// </summary>
    public static class Ui
    {
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // The Unity bool check treats a null or destroyed parent the same way, so the object
            // stays at the scene root.
            if (parent) go.transform.SetParent(parent);
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            // When active is false, components added here wait until the object is activated
            // before running Awake.
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "", bool active = true)
        {
            Text t = Add<Text>(name, parent, active);
            t.text = text;
            return t;
        }

        public static InputField Field(string name, Transform parent)
        {
            return Add<InputField>(name, parent);
        }

        /// <summary>A MenuButtonSP named after its action.</summary>
        public static MenuButtonSP Button(ButtonActionSP action, Transform parent, string kind = "", string name = null)
        {
            // With no name given, the object takes action.ToString() as its name.
            GameObject go = Obj(name ?? action.ToString(), parent);
            // The Image is the Graphic that lets the button receive pointer raycasts.
            go.AddComponent<Image>();
            MenuButtonSP button = go.AddComponent<MenuButtonSP>();
            button.action = action;
            button.kind = kind;
            return button;
        }

        /// <summary>A plain Button whose onClick calls the given method.</summary>
        public static Button Click(string name, Transform parent, UnityAction onClick)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            // A null onClick gives a button with no listener.
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        public static Slider Slider(string name, Transform parent, float min, float max)
        {
            GameObject go = Obj(name, parent);
            Slider slider = go.AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            return slider;
        }

        /// <summary>Made once and kept through scene loads.</summary>
        public static GameObject Persistent(string name, Action<GameObject> build)
        {
            // GameObject.Find only sees active objects, and any active object with this name
            // counts, so build is skipped whenever such an object is found.
            GameObject go = GameObject.Find(name);
            if (go) return go;
            go = Obj(name);
            build(go);
            // The object is made with no parent, so it is a root object, which DontDestroyOnLoad
            // requires.
            UnityEngine.Object.DontDestroyOnLoad(go);
            return go;
        }

        /// <summary>A blank placeholder picture.</summary>
        public static Texture2D Picture(string name)
        {
            return new Texture2D(64, 64) { name = name };
        }

        public static Sprite Sprite(string name)
        {
            // The rect covers the whole 64x64 texture, and the zero pivot puts the origin at the
            // bottom-left corner.
            return UnityEngine.Sprite.Create(Picture(name), new Rect(0, 0, 64, 64), Vector2.zero);
        }

        public static AudioClip Sound(string name, float length = 0.5f)
        {
            return new AudioClip(name, length);
        }
    }
}
