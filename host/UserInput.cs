// The user's typed lines, delivered as Unity delivers input: "click PATH" presses the pointer on the object
// and calls the Button's onClick (or flips the Toggle); "drag PATH TARGET" calls OnBeginDrag and OnDrag on
// the dragged object, OnDrop on the target and OnEndDrag; "type PATH TEXT" types the text into the field;
// "notify [GAMEID]" opens a push notification; an empty line only looks again. After each line the engine loop
// runs until nothing waits on the clock, and the screen is printed, with what came and went meanwhile (and what
// the engine told, such as a page it would open).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class UserInput
    {
        private const float FrameTime = 1f / 30f;
        private const float MaxWait = 120f;
        private static readonly EngineLog log = new EngineLog();

        // Runs the loop until the screen waits for the user and prints it (the start of the program). The
        // engine's log (Debug.Log writes to the console) is kept off the screen; its errors are reported.
        public static string Start()
        {
            Console.SetOut(log);
            log.Errors.Clear();
            return Run(new StringBuilder(), true);
        }

        // Handles one typed line and returns what the screen shows then; null for "quit", which leaves the app as
        // Unity does (OnApplicationFocus(false), then OnApplicationQuit).
        public static string Handle(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var output = new StringBuilder();
            if (words.Length == 1 && words[0] == "quit")
            {
                EngineLoop.Quit();
                return null;
            }
            if (words.Length == 0)
            {
                // An empty line: the screen as it is now (an online game's turn timer runs on the real clock).
            }
            else if (words.Length == 2 && words[0] == "click")
            {
                Click(words[1], output);
            }
            else if (words.Length == 3 && words[0] == "drag")
            {
                Drag(words[1], words[2], output);
            }
            else if (words.Length == 3 && words[0] == "type")
            {
                Type(words[1], words[2], output);
            }
            else if (words.Length <= 2 && words[0] == "notify")
            {
                Notify(words.Length == 2 ? words[1] : Guid.Empty.ToString(), output);
            }
            else
            {
                output.AppendLine("type: click PATH | drag PATH TARGET | type PATH TEXT | notify [GAMEID] | quit");
                return output.ToString();
            }
            return Run(output, false);
        }

        private static void Click(string path, StringBuilder output)
        {
            GameObject target = OnScreen(path, output);
            if ((object)target == null)
            {
                return;
            }
            Input.mousePosition = target.transform.position;
            Input.mouseButtonDown = true;
            for (Transform t = target.transform; (object)t != null; t = t.parent)
            {
                Selectable selectable = t.GetComponent<Selectable>();
                if ((object)selectable == null)
                {
                    continue;
                }
                if (ScreenText.Interactable(t.gameObject))
                {
                    Button button = selectable as Button;
                    Toggle toggle = selectable as Toggle;
                    if ((object)button != null) Call(output, () => button.onClick.Invoke());
                    if ((object)toggle != null) toggle.isOn = !toggle.isOn;
                }
                return;
            }
        }

        private static void Type(string path, string text, StringBuilder output)
        {
            GameObject target = OnScreen(path, output);
            if ((object)target != null && (object)target.GetComponent<InputField>() != null && ScreenText.Interactable(target))
            {
                target.GetComponent<InputField>().text = text;
            }
        }

        // A push notification opened as the phone opens it: its data names the game (the empty id: none).
        private static void Notify(string gameId, StringBuilder output)
        {
            var result = new OSNotificationOpenedResult();
            result.notification = new OSNotification();
            result.notification.payload = new OSNotificationPayload();
            result.notification.payload.additionalData = new Dictionary<string, object>();
            result.notification.payload.additionalData["Id"] = gameId;
            Call(output, () => OneSignal.RaiseNotificationOpened(result));
        }

        private static void Drag(string path, string targetPath, StringBuilder output)
        {
            GameObject dragged = OnScreen(path, output);
            GameObject target = OnScreen(targetPath, output);
            if ((object)dragged == null || (object)target == null)
            {
                return;
            }
            GameObject source = Handler<IBeginDragHandler>(dragged);
            GameObject drop = Handler<IDropHandler>(target);
            var data = new PointerEventData(EventSystem.current);
            Input.mousePosition = dragged.transform.position;
            Send<IBeginDragHandler>(source, h => h.OnBeginDrag(data), output);
            EngineLoop.Frame(FrameTime);
            Input.mousePosition = dragged.transform.position + new Vector3(0f, 100f, 0f);
            Send<IDragHandler>(source, h => h.OnDrag(data), output);
            EngineLoop.Frame(FrameTime);
            Input.mousePosition = target.transform.position;
            Send<IDragHandler>(source, h => h.OnDrag(data), output);
            EngineLoop.Frame(FrameTime);
            Send<IDropHandler>(drop, h => h.OnDrop(data), output);
            Send<IEndDragHandler>(source, h => h.OnEndDrag(data), output);
        }

        // Frames until nothing waits on the clock for a few frames in a row (or MaxWait seconds), then the
        // screen; what was shown meanwhile (since the line, or since the program started) and is gone again is
        // listed after it.
        private static string Run(StringBuilder output, bool started)
        {
            var before = new HashSet<string>();
            if (!started)
            {
                foreach (KeyValuePair<GameObject, string> line in ScreenText.Lines()) before.Add(Path(line.Value));
            }
            var meanwhile = new Dictionary<string, string>();
            var order = new List<string>();
            float start = Time.time;
            for (int quiet = 0; quiet < 3 && Time.time - start < MaxWait; quiet = EngineLoop.Idle ? quiet + 1 : 0)
            {
                EngineLoop.Frame(FrameTime);
                foreach (KeyValuePair<GameObject, string> line in ScreenText.Lines())
                {
                    string path = Path(line.Value);
                    if (before.Contains(path)) continue;
                    if (!meanwhile.ContainsKey(path)) order.Add(path);
                    meanwhile[path] = line.Value;
                }
            }
            var shown = new HashSet<string>();
            foreach (KeyValuePair<GameObject, string> line in ScreenText.Lines())
            {
                output.AppendLine(line.Value);
                shown.Add(Path(line.Value));
            }
            foreach (string path in order)
            {
                if (!shown.Contains(path)) output.AppendLine("  (meanwhile) " + meanwhile[path]);
            }
            foreach (string told in log.Told)
            {
                output.AppendLine(told);
            }
            log.Told.Clear();
            foreach (string error in log.Errors)
            {
                output.AppendLine("error: " + error);
            }
            log.Errors.Clear();
            return output.ToString();
        }

        private static string Path(string line)
        {
            int end = line.IndexOf(' ');
            return end < 0 ? line : line.Substring(0, end);
        }

        // The object at path ("Canvas/Game/Hand/ActiveSlot/GardenBean"), when it is on screen.
        private static GameObject OnScreen(string path, StringBuilder output)
        {
            GameObject found = Find(path);
            if ((object)found == null || !ScreenText.Shown(found))
            {
                output.AppendLine("not on screen: " + path);
                return null;
            }
            return found;
        }

        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject root in EngineLoop.Roots)
            {
                if (root.activeSelf && ScreenText.Name(root) == names[0])
                {
                    Transform t = root.transform;
                    for (int i = 1; i < names.Length && (object)t != null; i++)
                    {
                        Transform next = null;
                        foreach (Transform child in t)
                        {
                            if (ScreenText.Name(child.gameObject) == names[i]) next = child;
                        }
                        t = next;
                    }
                    if ((object)t != null) return t.gameObject;
                }
            }
            return null;
        }

        // The object or its nearest parent with a handler of the kind (Unity hands events up the hierarchy).
        private static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; (object)t != null; t = t.parent)
            {
                if (t.GetComponent<T>() != null) return t.gameObject;
            }
            return go;
        }

        private static void Send<T>(GameObject go, Action<T> call, StringBuilder output)
        {
            T handler = go.GetComponent<T>();
            if (handler != null) Call(output, () => call(handler));
        }

        private sealed class EngineLog : System.IO.TextWriter
        {
            public readonly List<string> Errors = new List<string>();
            public readonly List<string> Told = new List<string>();

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }

            public override void WriteLine(string value)
            {
                if (value != null && value.StartsWith("Error: ")) Errors.Add(value.Substring(7).Split('\n')[0]);
                if (value != null && value.StartsWith("OpenURL: ")) Told.Add(value);
            }
        }

        // Input handlers run as Unity runs them: an exception is reported and the program goes on.
        private static void Call(StringBuilder output, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                output.AppendLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }
    }
}
