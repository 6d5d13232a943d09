/*
 * Gives console lines the keyboard, mouse and inspector access the editor tools used. Execute
 * returns false for words it doesn't know, so Player prints its help. set and call go through
 * Member, which finds the object with Player.Find. Member then uses reflection on the object's
 * components and converts text arguments with Value. Buttons wires a tool scene's buttons to
 * same-named methods on its root.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace SpeedRunning.Player
{
    // Lines for the tools the developers ran in the Unity editor (level editor, testers): the keyboard and mouse, and the inspector.
    // key|hold|release <KeyCode> | point <x> <y> (the mouse over that world point) | axis <name> <value>
    // set <object> <member> <value> | call <object> <method> [args] | load <scene> (additive)
    public static class ToolCommands
    {
        public static bool Execute(string line, TextWriter output)
        {
            var p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Every command needs at least one argument; a lone word falls through as unknown.
            switch (p.Length < 2 ? "" : p[0])
            {
                // A tap: the key is down for exactly one frame, then up.
                case "key": Input.SetKey(Key(p[1]), true); EngineHost.Step(); Input.SetKey(Key(p[1]), false); return true;
                case "hold": case "release": Input.SetKey(Key(p[1]), p[0] == "hold"); return true;
                case "point": Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(F(p[1]), F(p[2]), 0f)); return true;
                case "axis": Input.SetAxis(p[1], F(p[2])); return true;
                case "load": SceneManager.LoadScene(p[1], LoadSceneMode.Additive); return true;
                case "set": case "call":
                    // If the object or member isn't found, a message is printed, but the line
                    // still counts as handled.
                    if (p.Length < 3 || !Member(p)) output.WriteLine("no active object or member: " + line.Trim());
                    return true;
            }
            return false;
        }

        // A tool scene's buttons run the root's method of their name (the event lists a prefab file can't name).
        public static GameObject Buttons(GameObject root)
        {
            // Only public parameterless methods on the root's own components match. A button named
            // Save calls Save() on click.
            foreach (var b in root.GetComponentsInChildren<UIButton>(true))
                foreach (var mb in root.GetComponents<MonoBehaviour>())
                    if (mb.GetType().GetMethod(b.name, Type.EmptyTypes) != null) b.onClick.Add(new EventDelegate(mb, b.name));
            return root;
        }

        static bool Member(string[] p)
        {
            var go = Player.Find(p[1]);
            if (go == null) return false;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Components are tried in order; the first one with a matching member takes the
            // command.
            foreach (var c in go.GetComponents<Component>())
            {
                var t = c.GetType();
                // set with no value skips this block, then fails the call check below, so it ends
                // as not found.
                if (p[0] == "set" && p.Length > 3)
                {
                    var f = t.GetField(p[2], all);
                    // A field takes precedence over a property of the same name; a read-only
                    // property is passed over.
                    var pr = f == null ? t.GetProperty(p[2], all) : null;
                    if (f != null) f.SetValue(c, Value(p[3], f.FieldType));
                    else if (pr != null && pr.CanWrite) pr.SetValue(c, Value(p[3], pr.PropertyType));
                    else continue;
                    var validate = t.GetMethod("OnValidate", all, null, Type.EmptyTypes, null);    // as the inspector calls it after a change
                    try { if (validate != null) validate.Invoke(c, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    return true;
                }
                // Matches by name and argument count only, so among overloads of equal count the
                // first one reflection lists is used.
                var m = t.GetMethods(all).FirstOrDefault(x => x.Name == p[2] && x.GetParameters().Length == p.Length - 3);
                if (p[0] != "call" || m == null) continue;
                // Exceptions inside the method are logged, and the command still counts as done.
                // Conversion errors from Value are not caught.
                try { m.Invoke(c, m.GetParameters().Select((q, i) => Value(p[3 + i], q.ParameterType)).ToArray()); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return true;
            }
            return false;
        }

        static object Value(string s, Type t)
        {
            // Unity object types load by Resources path. Enums parse ignoring case. Anything else
            // goes through ChangeType with the invariant culture.
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(s, t);
            return t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Names ignore case, so "space" gives KeyCode.Space; an unknown name throws.
        /// </summary>
        static KeyCode Key(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s, true); }
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    }
}
