// The host's part (Unity's player is not rebuilt): sets the server address, data folder and version from the
// command line, boots LoadingScene on the engine stand-in, has the Android side hand in the OAID, steps
// frames, then runs the commands read from standard input, a few frames after each.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Commands name objects by the same slash paths that show prints and Resolve reads back, so a
    /// path copied from show's output can be used with tap, call or type.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Returns 2 after printing usage for any unknown option, and 0 once standard input ends.
        /// </summary>
        public static int Main(string[] args)
        {
            // Options are read in pairs; a final option with no value is skipped, so "--data"
            // alone leaves the data folder unchanged.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": WxApi.url = args[i + 1].EndsWith("/") ? args[i + 1] : args[i + 1] + "/"; break;
                    case "--data": Host.DataPath = args[i + 1]; break;
                    case "--version": Host.Version = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: Example [--server URL] [--data FOLDER] [--version X.Y.Z] < commands");
                        return 2;
                }
            }
            // Plain logs print just the message, while warnings, errors and exceptions add their
            // type and stack; all of them go to standard error, and command replies go to standard
            // output.
            Application.logMessageReceived += (message, stack, type) =>
            {
                Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message + "\n" + stack);
            };

            Scenes.Register();
            SceneManager.LoadScene("LoadingScene");
            Host.Step();
            // The OAID is handed in after the first frame, and three seconds of frames then pass
            // before the first command runs.
            AndroidActivity.SendOAID();
            Host.Wait(3f);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are comments; every other line is run and
                // then followed by five frames.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Run(line);
                Host.Step(5);
            }
            PlayerPrefs.Save();
            return 0;
        }

        static void Run(string line)
        {
            // The line splits into at most three parts: command, path and the rest, which keeps
            // its inner spaces, so "type a/b hello world" types "hello world".
            string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string command = parts[0];
            // Every command but wait reads its second word as a path, while wait reads it as
            // seconds; a one-word command such as show gets no target.
            GameObject target = parts.Length > 1 && command != "wait" ? Resolve(parts[1]) : null;
            if (parts.Length > 1 && command != "wait" && target == null)
            {
                Console.WriteLine("not found: " + parts[1]);
                return;
            }
            switch (command)
            {
                case "wait":
                    // Invariant culture makes "0.5" parse the same whatever the machine's locale
                    // is.
                    Host.Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Button button = target.GetComponent<Button>();
                    // Inactive or non-interactable buttons are refused; the click runs under Guard
                    // so that a throwing listener is logged and the command loop goes on.
                    if (!target.activeInHierarchy || !button.interactable) Console.WriteLine("not interactable: " + parts[1]);
                    else Guard(() => button.onClick.Invoke());
                    break;
                case "call":
                    // The rest splits into a method name and one optional string: "call X/Y Init"
                    // sends Init with null, and "call X/Y Say a b" sends Say with "a b".
                    string[] call = parts[2].Split(' ', 2);
                    if (!target.activeInHierarchy) Console.WriteLine("not active: " + parts[1]);
                    else target.SendMessage(call[0], call.Length > 1 ? call[1] : null);
                    break;
                case "type":
                    // With no text after the path, the field is cleared.
                    target.GetComponent<InputField>().text = parts.Length > 2 ? parts[2] : "";
                    break;
                case "show":
                    foreach (GameObject root in Host.Roots) Show(root.transform, root.name);
                    break;
                default:
                    Console.WriteLine("unknown command: " + command);
                    break;
            }
        }

        static void Guard(Action action)
        {
            // The exception reaches the log handler set in Main, which writes it with its stack to
            // standard error.
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Prints "path: text" for every active object whose Text is not empty.</summary>
        static void Show(Transform t, string path)
        {
            // An inactive object hides its whole subtree, so nothing under it prints.
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Text text in t.gameObject.GetComponents<Text>())
            {
                // Newlines are escaped so that each text stays on one output line.
                if (text.text != "") Console.WriteLine(path + ": " + text.text.Replace("\n", "\\n"));
            }
            // Child paths use Label, so siblings with the same name print as distinct paths that
            // Resolve can find again.
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path + "/" + Label(t.GetChild(i)));
        }

        /// <summary>The child's name, with "#k" when k siblings before it share that name.</summary>
        static string Label(Transform t)
        {
            // before ends as the count of same-named siblings ahead of t: for children A, B, A the
            // second A gives before 1 and same 2, so the label is "A#1", while B stays "B".
            int before = 0, same = 0;
            for (int i = 0; i < t.parent.childCount; i++)
            {
                if (t.parent.GetChild(i).name != t.name) continue;
                if (t.parent.GetChild(i) == t) before = same;
                same++;
            }
            return same > 1 ? t.name + "#" + before : t.name;
        }

        /// <summary>Finds a path as show prints it, from an active root, never making objects.</summary>
        public static GameObject Resolve(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject root in Host.Roots)
            {
                // Roots are matched by plain name and activeSelf; if the path fails under one
                // root, a later root with the same name is tried.
                if (root.name != parts[0] || !root.activeSelf) continue;
                Transform cur = root.transform;
                for (int p = 1; p < parts.Length && cur != null; p++)
                {
                    Transform next = null;
                    for (int i = 0; i < cur.childCount && next == null; i++)
                    {
                        // A segment matches a child's label or its plain name, and the first
                        // matching child wins, so a bare "A" picks the first of several A's.
                        if (Label(cur.GetChild(i)) == parts[p] || cur.GetChild(i).name == parts[p]) next = cur.GetChild(i);
                    }
                    cur = next;
                }
                if (cur != null) return cur.gameObject;
            }
            return null;
        }
    }
}
