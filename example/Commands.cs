using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns a typed line into what a player does (touches, buttons, keys, waits) or into what the
/// screen shows, and returns what to print.
/// </summary>
public static class Commands
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        try
        {
            switch (words[0])
            {
                case "wait": Engine.Run(Number(words[1])); return null;
                case "call": return Call(words[1], words.Skip(2).ToArray());
                case "show": return Show(Resolve(words[1]));
                case "touch" when words[1] == "move":
                    var move = UnityEngine.Object.FindObjectOfType<MoveJoystick>();
                    move.OnPointerDown(new PointerEventData { position = (Vector2)move.buttonBack.position + new Vector2(Number(words[2]), Number(words[3])) });
                    return null;
                case "release" when words[1] == "move":
                    UnityEngine.Object.FindObjectOfType<MoveJoystick>().OnPointerUp(new PointerEventData());
                    return null;
                case "touch" when words[1] == "fire":
                    var fire = UnityEngine.Object.FindObjectOfType<FireJoystick>();
                    fire.OnPointerDown(new PointerEventData());
                    fire.OnPointerUp(new PointerEventData());
                    return null;
                case "type":
                    ((InputField)Resolve(words[1])).text = string.Join(" ", words.Skip(2));
                    return null;
                case "key":
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Engine.Frame();
                    return null;
                case "pause": Engine.Pause(true); return null;
                case "resume": Engine.Pause(false); return null;
                case "rate": MobileNativeRateUs.answer = (MNDialogResult)Enum.Parse(typeof(MNDialogResult), words[1], true); return null;
                case "cloud": iCloudManager.ChangeFromOtherDevice(words[1], words[2]); return null;
                default: return "unknown command: " + words[0];
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException) e = e.InnerException;
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>What the screen shows: a Text's text, whether a GameObject is active, an Image's fill.</summary>
    static string Show(object value)
    {
        if (value is Text text) return text.text;
        if (value is GameObject go) return go == null ? "destroyed" : go.activeSelf ? "active" : "inactive";
        if (value is Image image) return image.fillAmount.ToString(CultureInfo.InvariantCulture);
        if (value is IList list && !(value is Array)) return string.Join(", ", list.Cast<object>());
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>Calls a public method as a button does; the path starts at a component type of the scene.</summary>
    static string Call(string path, string[] args)
    {
        int dot = path.LastIndexOf('.');
        object target = Resolve(path.Substring(0, dot));
        string name = path.Substring(dot + 1);
        MethodInfo method = target.GetType().GetMethods(Members)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        if (method == null) return "no method " + name + " with " + args.Length + " arguments on " + target.GetType().Name;
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = method.Invoke(method.IsStatic ? null : target, values);
        if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        else if (method.ReturnType != typeof(void)) return Show(result);
        return null;
    }

    static object Parse(string word, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, word, true) : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Follows a path such as SkinManager.prSkinItems[2].buyBtn from a component of the scene.</summary>
    public static object Resolve(string path)
    {
        MatchCollection parts = Regex.Matches(path, @"\[(\d+)\]|[^.\[\]]+");
        Type type = typeof(GameManager).Assembly.GetType(parts[0].Value) ?? throw new ArgumentException("no component type " + parts[0].Value);
        object current = UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no " + type.Name + " in the scene");
        foreach (Match part in parts.Cast<Match>().Skip(1))
        {
            if (current == null) throw new ArgumentException(path + " leads nowhere");
            if (part.Groups[1].Success) { current = ((IList)current)[int.Parse(part.Groups[1].Value)]; continue; }
            Type t = current.GetType();
            FieldInfo field = null;
            PropertyInfo property = null;
            for (; t != null && field == null && property == null; t = t.BaseType)
            {
                field = t.GetField(part.Value, Members | BindingFlags.DeclaredOnly);
                property = t.GetProperty(part.Value, Members | BindingFlags.DeclaredOnly);
            }
            if (field == null && property == null) throw new ArgumentException("no " + part.Value + " on " + current.GetType().Name);
            current = field != null ? field.GetValue(current) : property.GetValue(current);
        }
        return current;
    }
}
