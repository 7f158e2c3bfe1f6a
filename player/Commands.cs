/*
 * Turns text commands into Engine calls and game frames: Run reads the first word as the verb and
 * passes the rest to Number or Point before setting pointer, button or key state, stepping frames,
 * invoking a method or printing. Wait steps fixed 1/60 s frames paced against the wall clock. Call
 * and Tap search Engine.All for active objects, and Show prints the active hierarchy with image,
 * text, animator and audio state.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's commands, one a line: wait, down, move, up, key, call and show (see the README).
/// </summary>
public static class Commands
{
    public const float Frame = 1 / 60f;

    public static void Run(string line)
    {
        // At most two parts, so "down 3.5 2" gives "down" and "3.5 2" for Point to split again.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait": Wait(Number(rest)); break;
            case "down": Engine.SetPointer(Point(rest)); Engine.SetButton(true); break;
            case "move": Engine.SetPointer(Point(rest)); break;
            case "up": Engine.SetButton(false); break;
            case "key":
                if (rest.Length != 1 || !char.IsAsciiLetter(rest[0])) throw new FormatException("the key must be one letter, not '" + rest + "'.");
                KeyCode key = Enum.Parse<KeyCode>(rest, true);
                Engine.SetKey(key, true);
                // One frame runs between press and release, so the game sees the key held for one
                // step.
                Engine.Step(Frame);
                Engine.SetKey(key, false);
                break;
            case "call":
                // Without an argument null is passed, which Call accepts only for methods with no
                // parameter.
                string[] call = rest.Split(' ', 2);
                Call(call[0], call.Length > 1 ? call[1] : null);
                break;
            case "show": Console.Write(Show(rest == "" ? null : rest)); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>Frames of 1/60 s for the given game time, paced to run no faster than real time.</summary>
    static void Wait(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // Whole frames: 0.5 s gives 30 frames, while 0.005 s rounds to 0 and steps nothing.
        int frames = (int)Math.Round(seconds / Frame);
        for (int i = 1; i <= frames; i++)
        {
            Engine.Step(Frame);
            // How far game time is ahead of the clock: after frame 3 the target is 50 ms, so with
            // 20 ms elapsed it sleeps 30; slower stepping never sleeps.
            int ahead = (int)(i * Frame * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
    }

    /// <summary>
    /// Invariant culture parses "0.5" alike under any system locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static Vector2 Point(string text)
    {
        string[] xy = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (xy.Length < 2) throw new FormatException("X and Y are needed, not '" + text + "'.");
        return new Vector2(Number(xy[0]), Number(xy[1]));
    }

    /// <summary>
    /// What a tap on a button does: invokes the method on the first active behaviour that has it,
    /// with the argument read as the method's parameter asks.
    /// </summary>
    public static void Call(string method, string argument)
    {
        // The active objects are copied to an array before any method runs, so the invoked method
        // cannot change the sequence being walked.
        foreach (GameObject go in Engine.All().Where(go => go.activeInHierarchy).ToArray())
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
                // Disabled behaviours, ones lacking a public instance method of that name and
                // methods with more than one parameter are passed over.
                if (!behaviour.enabled || info == null || info.GetParameters().Length > 1) continue;
                object[] arguments = info.GetParameters().Select(p => Argument(p.ParameterType, argument)).ToArray();
                // Null means no argument or no tappable match; the search stops here without
                // trying later behaviours.
                if (arguments.Contains(null))
                {
                    Console.WriteLine("call: no active " + method + " argument '" + argument + "'");
                    return;
                }
                // DoNotWrapExceptions logs the method's own exception rather than a
                // TargetInvocationException, and the player keeps running.
                try { info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null); }
                catch (Exception e) { Engine.LogException(e); }
                return;
            }
        }
        Console.WriteLine("call: no active behaviour has " + method);
    }

    static object Argument(Type type, string text)
    {
        if (text == null) return null;
        if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return bool.Parse(text);
        if (type == typeof(string)) return text;
        // Other parameter types take the text as an object name found as a tap finds it: a
        // GameObject parameter gets the object, any other its Image, or null.
        GameObject hit = Tap(text);
        if (type == typeof(GameObject)) return hit;
        return hit?.GetComponent<Image>();
    }

    /// <summary>The first active object of that name that a tap could hit.</summary>
    public static GameObject Tap(string name)
    {
        // Counts when the object has no Image or its Image accepts raycasts.
        return Engine.All().FirstOrDefault(go => go.activeInHierarchy && go.name == name
            && (go.GetComponent<Image>() == null || go.GetComponent<Image>().raycastTarget));
    }

    /// <summary>The active objects under name (all roots without it), one a line, indented.</summary>
    public static string Show(string name)
    {
        StringBuilder text = new StringBuilder();
        // With a name, every active object of that name prints with its subtree; without one, the
        // roots do.
        foreach (GameObject go in name == null ? Engine.Roots.Select(t => t.gameObject) : Engine.All().Where(go => go.activeInHierarchy && go.name == name))
            Show(go.transform, 0, text);
        return text.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder text)
    {
        if (!t.gameObject.activeInHierarchy) return;
        text.Append(' ', depth * 2).Append(t.name).Append(' ').Append(t.position);
        Image image = t.GetComponent<Image>();
        // Alpha and fill print with at most two decimals.
        if (image != null)
            text.Append(string.Format(CultureInfo.InvariantCulture, " [image {0}, alpha {1:0.##}, fill {2:0.##}]", image.sprite == null ? "none" : image.sprite.name, image.color.a, image.fillAmount));
        Text label = t.GetComponent<Text>();
        if (label != null) text.Append(" [text \"").Append(label.text).Append("\"]");
        Animator animator = t.GetComponent<Animator>();
        if (animator != null && animator.state != null) text.Append(" [animator ").Append(animator.state).Append(']');
        foreach (AudioSource audio in t.gameObject.GetComponents<AudioSource>())
            if (audio.isPlaying) text.Append(" [audio playing]");
        text.AppendLine();
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, text);
    }
}
