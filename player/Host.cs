// The host's part: starts the game's server stand-in when no WWW_HOST is set, opens LOGIN, and
// carries out the player's commands (the table in README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PlayerHost
{
    /// <summary>
    /// Program calls Start once and then passes each input line to Run. Every command acts on the
    /// objects EngineHost holds at that moment, and it finds them through Find, either by name or
    /// by a slash-separated path of names.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Returns the server stand-in it started, or null when WWW_HOST already names one.
        /// </summary>
        public static Backend.Server Start()
        {
            // Stays null when WWW_HOST is already set, so in that case the caller has no server of
            // its own to dispose.
            Backend.Server server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_HOST")))
            {
                server = new Backend.Server(0, Path.Combine(PlayerPrefs.Folder, "server-accounts.json"));
                Environment.SetEnvironmentVariable("WWW_HOST", server.Url);
            }
            // The import resolver must be in place before any Link call reaches the page. Scenes
            // must be registered before LOGIN can be loaded by its name.
            Browser.Install();
            Scenes.Register();
            EngineHost.LoadScene("LOGIN");
            // One frame runs before the first command is read, just as one runs after each command
            // that acts on the scene.
            EngineHost.Frame();
            return server;
        }

        /// <summary>
        /// Splits on white space, and a double-quoted span counts as one word without its quotes.
        /// Example: `type "Main/Username" Jo Ann` gives the words type, Main/Username, Jo and Ann.
        /// </summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                    continue;
                }
                if (line[i] == '"')
                {
                    int end = line.IndexOf('"', i + 1);
                    // With no closing quote the word runs to the end of the line, and i = end + 1
                    // then lies past the end, which ends the loop.
                    if (end < 0) end = line.Length;
                    words.Add(line.Substring(i + 1, end - i - 1));
                    i = end + 1;
                    continue;
                }
                // A bare word runs to the next white space, and any quote inside it is kept as
                // written.
                int stop = i;
                while (stop < line.Length && !char.IsWhiteSpace(line[stop])) stop++;
                words.Add(line.Substring(i, stop - i));
                i = stop;
            }
            return words;
        }

        /// <summary>The rest of the line after the first n words, unquoted.</summary>
        static string Rest(string line, int n)
        {
            // Skips n words the way Split reads them and returns the trimmed rest. Example:
            // Rest("type Field \"a b\"", 2) skips type and Field and returns a b with its outer
            // quotes dropped.
            string rest = line.TrimStart();
            for (int i = 0; i < n; i++)
            {
                rest = rest.TrimStart();
                // A skipped word that opens with a quote but never closes it leaves nothing at
                // all, which differs from Split.
                if (rest.StartsWith("\""))
                {
                    int end = rest.IndexOf('"', 1);
                    rest = end < 0 ? "" : rest.Substring(end + 1);
                }
                else
                {
                    // Only a space or a tab ends a bare word here, while Split stops at any white
                    // space.
                    int space = rest.IndexOfAny(new[] { ' ', '\t' });
                    rest = space < 0 ? "" : rest.Substring(space);
                }
            }
            rest = rest.Trim();
            // The length test keeps a lone quote character as it is, instead of cutting it down to
            // an empty string.
            return rest.Length > 1 && rest.StartsWith("\"") && rest.EndsWith("\"") ? rest.Substring(1, rest.Length - 2) : rest;
        }

        public static void Run(string line)
        {
            List<string> w = Split(line);
            // Blank lines and lines that begin with # do nothing, so command scripts can carry
            // remarks.
            if (w.Count == 0 || w[0].StartsWith("#")) return;
            // A missing word (w[1] on a one-word line), an object that is not found, a bad number
            // or an unknown key all throw here. The catch logs the error, and a frame still runs
            // after it.
            try
            {
                switch (w[0])
                {
                    // show, inspect and quit return before the closing frame, because they only
                    // read state or end the input loop.
                    case "show":
                        Show();
                        return;
                    case "inspect":
                        Inspect(Find(w[1]));
                        return;
                    case "quit":
                        // Program's loop checks this flag before it reads the next line.
                        EngineHost.quitRequested = true;
                        return;
                    case "load":
                        // A scene name can contain spaces ("Singleplayer menu"), so it is taken
                        // from the raw line rather than from w[1].
                        EngineHost.LoadScene(Rest(line, 1));
                        break;
                    case "click":
                        Click(Find(w[1]));
                        break;
                    case "enter":
                        // Every enter handler on the object gets its own new pointer event. An
                        // object with no handler is left as it is.
                        foreach (var h in Find(w[1]).GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(Pointer());
                        break;
                    case "exit":
                        foreach (var h in Find(w[1]).GetComponents<IPointerExitHandler>()) h.OnPointerExit(Pointer());
                        break;
                    case "type":
                        // The field's text becomes everything after the object word, with inner
                        // spaces kept.
                        Find(w[1]).GetComponent<InputField>().text = Rest(line, 2);
                        break;
                    case "slide":
                        Slider slider = Find(w[1]).GetComponent<Slider>();
                        slider.value = Number(w[2]);
                        // Once the value is set, the slider's listeners are called with
                        // slider.value as read back. This is how a command reaches listeners such
                        // as the volume's.
                        slider.onValueChanged.Invoke(slider.value);
                        break;
                    case "key":
                        // The key goes only into keysDown. The frame run at the end of Run is the
                        // one in which scripts can see the press.
                        EngineHost.keysDown.Add(Key(w[1]));
                        break;
                    case "hold":
                        // hold adds the key to both sets, lets EngineHost run for the given number
                        // of seconds, and then takes the key out of keysHeld. It returns early
                        // because time has already moved on.
                        KeyCode key = Key(w[1]);
                        EngineHost.keysDown.Add(key);
                        EngineHost.keysHeld.Add(key);
                        EngineHost.Run(Number(w[2]));
                        EngineHost.keysHeld.Remove(key);
                        return;
                    case "axis":
                        EngineHost.axes[w[1]] = Number(w[2]);
                        break;
                    case "wait":
                        // wait moves EngineHost on by the given seconds, in place of the single
                        // closing frame.
                        EngineHost.Run(Number(w[1]));
                        return;
                    case "portal":
                        // Portal gets every word after "portal", together with the raw text after
                        // its second word for events that take free text, such as init and ad.
                        Portal.Run(w.Skip(1).ToList(), Rest(line, 2));
                        break;
                    case "disconnect":
                        // The active objects are copied into a list first, so the sequence being
                        // walked stays fixed while the messages are sent.
                        foreach (GameObject go in EngineHost.Objects().Where(g => g.activeInHierarchy).ToList())
                        {
                            // DontRequireReceiver lets objects without an OnDisconnectedFromPhoton
                            // method pass silently instead of logging an error.
                            go.SendMessage("OnDisconnectedFromPhoton", null, SendMessageOptions.DontRequireReceiver);
                        }
                        break;
                    default:
                        Console.WriteLine("Unknown command: " + w[0]);
                        return;
                }
            }
            catch (Exception e)
            {
                // A call made through reflection wraps what it throws in
                // TargetInvocationException. Logging the inner exception shows the game's own
                // error.
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
            EngineHost.Frame();
        }

        /// <summary>
        /// Invariant culture means decimals are always written with a dot, such as 0.5, whatever
        /// the machine's locale.
        /// </summary>
        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static KeyCode Key(string name)
        {
            // A single digit such as "1" becomes Alpha1, the top-row key, because no KeyCode
            // member is a bare digit. Other names match regardless of case, so "space" gives
            // Space.
            if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        static PointerEventData Pointer()
        {
            // Each event carries the EventSystem found in the scene and the current real time as
            // its click time.
            return new PointerEventData(UnityEngine.Object.FindObjectOfType<EventSystem>()) { clickTime = Time.realtimeSinceStartup };
        }

        /// <summary>Pointer down, then the click, then the Button's onClick.</summary>
        static void Click(GameObject go)
        {
            // Down and click share one event object, in the order a real press sends them.
            PointerEventData data = Pointer();
            foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
            Button button = go.GetComponent<Button>();
            if (button) button.onClick.Invoke();
        }

        /// <summary>An active object by name, or by "Parent/Child" where a name repeats.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject go in Tree())
            {
                Transform t = go.transform;
                bool match = true;
                // The loop compares the last part of the path with the object itself and each
                // earlier part with the next parent up. The path need not reach a root, so
                // "Main/Username" matches a Username under any Main, and the first match in Tree
                // order wins.
                for (int i = parts.Length - 1; i >= 0 && match; i--, t = t ? t.parent : null)
                {
                    match = t && t.name == parts[i];
                }
                if (match) return go;
            }
            // Run catches this and logs it, so a misspelt name stops only that one command.
            throw new ArgumentException("No active object " + path);
        }

        /// <summary>Every active object, each root followed by its children.</summary>
        static IEnumerable<GameObject> Tree()
        {
            // Only active roots are used. Each root is followed by the transforms
            // GetComponentsInChildren returns for it, so Find prefers objects under earlier roots.
            return EngineHost.Objects().Where(g => g.transform.parent == null && g.activeInHierarchy)
                .SelectMany(g => g.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);
        }

        /// <summary>The object's name, with as many parents in front as it takes to tell it apart.</summary>
        static string PathOf(GameObject go, List<GameObject> all)
        {
            // Example: with Label objects under both Loadout and Character, "Label" fits both, so
            // one parent is added and the result is "Loadout/Label".
            string path = go.name;
            Transform t = go.transform;
            // The loop stops at the root even if the path is still shared at that point.
            while (t.parent && all.Count(o => o.name == go.name && Suffix(o, path)) > 1)
            {
                t = t.parent;
                path = t.name + "/" + path;
            }
            // Copies of one prefab under one parent share every path: the nearest parent is enough.
            if (all.Count(o => o.name == go.name && Suffix(o, path)) > 1 && go.transform.parent)
            {
                path = go.transform.parent.name + "/" + go.name;
            }
            return path;
        }

        static bool Suffix(GameObject o, string path)
        {
            // Walks the path's parts from last to first while climbing o's parents. The result is
            // true when every part matches, whatever lies above the top part.
            Transform t = o.transform;
            foreach (string part in path.Split('/').Reverse())
            {
                if (!t || t.name != part) return false;
                t = t.parent;
            }
            return true;
        }

        static void Show()
        {
            // The first line is the scene's name, and each listed object follows on its own line.
            Console.WriteLine(EngineHost.ActiveScene);
            List<GameObject> all = Tree().ToList();
            foreach (GameObject go in all)
            {
                string value = null;
                Text text = go.GetComponent<Text>();
                InputField field = go.GetComponent<InputField>();
                Slider slider = go.GetComponent<Slider>();
                Image image = go.GetComponent<Image>();
                // Each object gets at most one value, chosen in this order: an enabled Text, an
                // InputField, a Slider, then an enabled Image with a sprite. Objects with none of
                // these are not listed.
                if (text && text.enabled) value = text.text;
                else if (field) value = field.text;
                else if (slider) value = slider.value.ToString("0.##", CultureInfo.InvariantCulture);
                else if (image && image.enabled && image.sprite) value = image.sprite.name;
                // Newlines are escaped as \n so that one object always fills exactly one output
                // line. A slider reading 0.333 prints as 0.33, and 1 prints as 1.
                if (value != null) Console.WriteLine(PathOf(go, all) + ": " + value.Replace("\n", "\\n"));
            }
            // GUI lines from EngineHost come after all the objects, each marked with the prefix
            // "GUI: ".
            foreach (string gui in EngineHost.GuiLines) Console.WriteLine("GUI: " + gui.Replace("\n", "\\n"));
        }

        static void Inspect(GameObject go)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                Console.WriteLine(c.GetType().Name + ":");
                // Only public instance fields are printed, and only those of a primitive type,
                // string, an enum, Vector2, Vector3 or decimal. References and other structs are
                // skipped.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    Type t = f.FieldType;
                    if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(decimal))
                    {
                        // Invariant culture keeps the decimal separator a dot in this output as
                        // well.
                        Console.WriteLine("  " + f.Name + ": " + Convert.ToString(f.GetValue(c), CultureInfo.InvariantCulture));
                    }
                }
            }
        }
    }
}
