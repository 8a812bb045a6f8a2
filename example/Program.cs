// The host: does for the game's scripts what the Unity player does. It builds the scenes and assets
// (Scenes), runs frames, takes the player's keys, clicks and UI presses from standard input, one
// command a line, and prints the screen. The platform is the program's argument.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The argument must be a RuntimePlatform name such as WebGLPlayer. Enum.Parse throws on
        // any other text before the first scene is built.
        if (args.Length > 0) Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
        Start();
        string line;
        // The loop stops at the end of input or once Application.Quit has set QuitRequested.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                // A failing command only prints its message, and reading goes on with the next
                // line.
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }

    public static void Start()
    {
        Application.version = "1.0";
        // Assets and scene builders must exist before LoadScene, since the scenes are registered
        // by name inside MakeAssets.
        Scenes.MakeAssets();
        SceneManager.LoadScene("Menu");
        // The load takes effect at the end of a frame, so Run's second frame is the one in which
        // Menu first runs.
        Run(null);
    }

    /// <summary>
    /// One frame; a scene loaded in it also gets the frame in which it starts, as the player shows it.
    /// </summary>
    private static void Run(Action ui)
    {
        int loads = Engine.SceneLoads;
        Engine.Frame(ui);
        // Only one extra frame is run: a load requested during that frame waits for the next
        // command.
        if (Engine.SceneLoads != loads) Engine.Frame();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Run(null);
    }

    public static void Command(string line)
    {
        // A quoted run becomes one word without its quotes, and anything else splits at
        // whitespace. For example, send "Save Button" SetEdit 5 gives send, Save Button, SetEdit,
        // 5.
        List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
        if (words.Count == 0) return;
        // The optional fourth word is the argument for send and the mouse button for click.
        string arg = words.Count > 3 ? words[3] : null;
        switch (words[0])
        {
            case "key":
                // Keys joined by '+' are held together. For example, key A+UpArrow 3 holds both
                // for three frames, after which all keys are released.
                foreach (string key in words[1].Split('+')) Input.KeysHeld.Add(Enum.Parse<KeyCode>(key));
                Frames(words.Count > 2 ? int.Parse(words[2]) : 1);
                Input.KeysHeld.Clear();
                break;
            case "click":
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                // Only the word right selects button 1; any other fourth word, or none, presses
                // button 0.
                Input.MouseButtonsHeld[arg == "right" ? 1 : 0] = true;
                Run(null);
                // A fresh array releases every button, so a click lasts exactly one frame.
                Input.MouseButtonsHeld = new bool[3];
                break;
            case "wait":
                Frames(int.Parse(words[1]));
                break;
            case "send":
                // Handed to Run so the lookup and the call happen inside the frame, in the place
                // where Engine.Frame runs its ui action.
                Run(() => Send(Find(words[1]), words[2], arg));
                break;
            case "type":
                // With no text given, the field is only cleared.
                Run(() => Type(Find(words[1]).GetComponent<InputField>(), words.Count > 2 ? words[2] : ""));
                break;
            case "toggle":
                // XOR with true flips the toggle.
                Run(() => Find(words[1]).GetComponent<Toggle>().isOn ^= true);
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    private static GameObject Find(string name)
    {
        GameObject g = GameObject.Find(name);
        if (g == null) throw new ArgumentException("No active object named " + name);
        return g;
    }

    private static void Type(InputField field, string text)
    {
        // The field is cleared first, so typing replaces its text rather than appending to it.
        field.text = "";
        foreach (char c in text)
        {
            // Each character passes through the field's validator with the text built so far and
            // its length as the index; a returned '\0' drops that character.
            char added = field.onValidateInput == null ? c : field.onValidateInput(field.text, field.text.Length, c);
            if (added != '\0') field.text += added;
        }
    }

    /// <summary>
    /// A UI button's call: METHOD on one of the object's components, ARG converted to its parameter.
    /// </summary>
    private static void Send(GameObject g, string method, string arg)
    {
        foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>())
        {
            // Overloads that take a string come last, so "SetEdit 5" reaches SetEdit(int).
            foreach (MethodInfo m in b.GetType().GetMethods().Where(m => m.Name == method).OrderBy(m => m.GetParameters().Any(p => p.ParameterType == typeof(string))))
            {
                ParameterInfo[] p = m.GetParameters();
                object[] args;
                // With no ARG, a method without parameters, or with one optional parameter (called
                // with its default), is taken. A method that needs an argument is skipped.
                if (arg == null && p.Length == 0) args = new object[0];
                else if (arg == null && p.Length == 1 && p[0].HasDefaultValue) args = new object[] { p[0].DefaultValue };
                else if (arg == null || p.Length != 1) continue;
                else
                {
                    try
                    {
                        // A string that does not parse for the parameter type moves on to the next
                        // overload. For example, "abc" skips SetEdit(int) and reaches a
                        // SetEdit(string).
                        args = new object[] { Convert.ChangeType(arg, p[0].ParameterType, CultureInfo.InvariantCulture) };
                    }
                    catch (FormatException)
                    {
                        continue;
                    }
                }
                // Only the first method that fits, on the first component that has one, is called.
                m.Invoke(b, args);
                return;
            }
        }
        // Reached when no component has a method that fits, for example "Door has no Open(5)".
        throw new ArgumentException(g.name + " has no " + method + (arg == null ? "()" : "(" + arg + ")"));
    }

    /// <summary>
    /// The screen: scene, camera, the level drawn from its sprites with a legend, and the active UI.
    /// </summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("Scene: " + Engine.SceneName);
        if (Camera.main != null) s.AppendLine("Camera: " + Camera.main.transform.position);
        // Entities stand nearer the camera (lower z) than tiles and are drawn over them.
        Dictionary<Vector2Int, SpriteRenderer> cells = new Dictionary<Vector2Int, SpriteRenderer>();
        foreach (GameObject g in Engine.Objects())
        {
            SpriteRenderer r = g.GetComponent<SpriteRenderer>();
            if (r == null || r.sprite == null || !g.activeInHierarchy) continue;
            Vector3 p = g.transform.position;
            // Positions round to whole cells, so x 2.6 and x 3.4 both land in column 3.
            Vector2Int cell = new Vector2Int(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y));
            // For a tile at z 0 and an entity at z -1 in the same cell, the entity is kept.
            if (!cells.TryGetValue(cell, out SpriteRenderer under) || p.z < under.transform.position.z) cells[cell] = r;
        }
        if (cells.Count > 0)
        {
            int minX = cells.Keys.Min(c => c.x), maxX = cells.Keys.Max(c => c.x);
            int minY = cells.Keys.Min(c => c.y), maxY = cells.Keys.Max(c => c.y);
            List<string> legend = new List<string>();
            s.AppendLine("Level:");
            // Rows run from the highest y down, so the level appears upright.
            for (int y = maxY; y >= minY; y--)
            {
                // The row number is right-aligned in four characters plus a space, matching the
                // five-space indent of the column footer.
                s.Append(y.ToString().PadLeft(4) + " ");
                for (int x = minX; x <= maxX; x++)
                {
                    if (!cells.TryGetValue(new Vector2Int(x, y), out SpriteRenderer r))
                    {
                        s.Append(' ');
                        continue;
                    }
                    // Each cell is the first character of its sprite's name, which Scenes sets to
                    // the sprite's symbol.
                    s.Append(r.sprite.name[0]);
                    // Colours are compared by their printed form. Each distinct sprite and tint
                    // enters the legend once, in the order first met.
                    string tint = r.color.ToString() == Color.white.ToString() ? "" : " tinted " + r.color;
                    if (!legend.Contains(r.sprite.name + tint)) legend.Add(r.sprite.name + tint);
                }
                s.AppendLine();
            }
            // The footer shows the last digit of each column's x; column -12 shows 2.
            s.AppendLine("     " + string.Concat(Enumerable.Range(minX, maxX - minX + 1).Select(x => (char)('0' + Math.Abs(x) % 10))));
            s.AppendLine("Legend: " + string.Join("; ", legend));
        }
        s.AppendLine("UI:");
        foreach (GameObject g in Engine.Objects())
        {
            // Only root UI objects start a tree; ShowUI walks their children.
            if (g.transform is RectTransform && g.transform.parent == null) ShowUI(s, g, 1);
        }
        return s.ToString();
    }

    private static void ShowUI(StringBuilder s, GameObject g, int depth)
    {
        // An object switched off hides itself and its whole subtree from the listing.
        if (!g.activeSelf) return;
        s.Append(new string(' ', depth * 2) + g.name);
        Text text = g.GetComponent<Text>();
        if (text != null && text.enabled) s.Append(": " + text.text);
        InputField field = g.GetComponent<InputField>();
        if (field != null) s.Append(" [" + field.text + "]");
        Toggle toggle = g.GetComponent<Toggle>();
        if (toggle != null) s.Append(toggle.isOn ? " [x]" : " [ ]");
        Image image = g.GetComponent<Image>();
        // An image's colour is printed only when it is enabled and not white.
        if (image != null && image.enabled && image.color.ToString() != Color.white.ToString()) s.Append(" " + image.color);
        s.AppendLine();
        for (int i = 0; i < g.transform.childCount; i++) ShowUI(s, g.transform.GetChild(i).gameObject, depth + 1);
    }
}
