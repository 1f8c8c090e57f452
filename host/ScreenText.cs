// What the screen shows, as text: the visible objects that carry something (a text, a picture, a button, a
// drag or drop handler), one line each, by path. An object is out of view when it or a parent is inactive,
// faded out (CanvasGroup alpha 0) or scaled to nothing.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class ScreenText
    {
        public static string Print()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<GameObject, string> line in Lines())
            {
                text.AppendLine(line.Value);
            }
            return text.ToString();
        }

        // The shown objects in drawing order, with their lines.
        public static List<KeyValuePair<GameObject, string>> Lines()
        {
            var lines = new List<KeyValuePair<GameObject, string>>();
            foreach (GameObject root in EngineLoop.Roots)
            {
                Walk(root.transform, Name(root), lines);
            }
            return lines;
        }

        // The object's name as printed and typed: a clone's "(Clone)" left out, and "#2", "#3"... for the
        // second and later siblings of the same name.
        public static string Name(GameObject go)
        {
            string name = go.name.Replace("(Clone)", "");
            Transform parent = go.transform.parent;
            if ((object)parent == null)
            {
                return name;
            }
            int same = 0;
            foreach (Transform sibling in parent)
            {
                if ((object)sibling == go.transform)
                {
                    return same == 0 ? name : name + "#" + (same + 1);
                }
                if (sibling.name.Replace("(Clone)", "") == name)
                {
                    same++;
                }
            }
            return name;
        }

        public static bool Shown(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = go.transform; (object)t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (t.localScale.x == 0f || ((object)group != null && group.alpha == 0f))
                {
                    return false;
                }
            }
            return true;
        }

        private static void Walk(Transform t, string path, List<KeyValuePair<GameObject, string>> lines)
        {
            GameObject go = t.gameObject;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (!go.activeSelf || t.localScale.x == 0f || ((object)group != null && group.alpha == 0f))
            {
                return;
            }
            string line = Describe(go);
            if (line != null)
            {
                lines.Add(new KeyValuePair<GameObject, string>(go, path + line));
            }
            foreach (Transform child in t)
            {
                Walk(child, path + "/" + Name(child.gameObject), lines);
            }
        }

        // What the object shows after its path, or null when it carries nothing of note.
        private static string Describe(GameObject go)
        {
            Text text = go.GetComponent<Text>();
            if ((object)text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                return " \"" + text.text.Replace("\n", " | ") + "\"";
            }
            InputField field = go.GetComponent<InputField>();
            if ((object)field != null)
            {
                return " [field] \"" + field.text + "\"" + (Interactable(go) ? "" : " (disabled)");
            }
            Selectable selectable = go.GetComponent<Selectable>();
            if ((object)selectable != null && !(selectable is Slider))
            {
                Toggle toggle = selectable as Toggle;
                string kind = (object)toggle != null ? (toggle.isOn ? " [on]" : " [off]") : " [button]";
                return kind + (Interactable(go) ? "" : " (disabled)");
            }
            if ((object)go.GetComponent<IEventSystemHandler>() != null)
            {
                return "";
            }
            Image image = go.GetComponent<Image>();
            if ((object)image != null && image.enabled && image.color.a > 0f)
            {
                return "";
            }
            return null;
        }

        // A Selectable takes clicks while it and every CanvasGroup above it are interactable.
        public static bool Interactable(GameObject go)
        {
            Selectable selectable = go.GetComponent<Selectable>();
            if ((object)selectable == null || !selectable.interactable)
            {
                return false;
            }
            for (Transform t = go.transform; (object)t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if ((object)group != null && (!group.interactable || !group.blocksRaycasts))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
