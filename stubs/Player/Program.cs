// Stand-in for the Unity player, the start of the program: builds a scene (Scenes.cs) and runs its
// frames, about 60 a second, while it reads typed commands from standard input, one a line:
//   wait S | click X[#n] | type X TEXT | key K[+K2] | enter X | exit X | close | show
// `show` prints to standard output what a person would see; the log goes to standard error. The end
// of input, or a quit, ends the player.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        SynchronizationContext.SetSynchronizationContext(Host.MainThreadContext);
        Scenes.Load(args.Length > 0 ? args[0] : "hub");
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (!Host.HasQuit && !lines.IsCompleted)
        {
            if (lines.TryTake(out string line))
            {
                string output = Commands.Execute(line);
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
            else
            {
                Commands.Frame();
            }
        }
    }
}

/// <summary>
/// The typed commands, a mouse and keyboard for the scene that is loaded.
/// </summary>
public static class Commands
{
    #region Variables
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// True: frames keep real time. False (the tests): a frame waits for the requests in flight
    /// instead, so that game time runs as fast as the machine allows.
    /// </summary>
    public static bool RealTime = true;

    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static double nextFrame;
    #endregion

    #region Methods
    public static void Frame()
    {
        if (RealTime)
        {
            nextFrame = Math.Max(nextFrame + FrameTime, clock.Elapsed.TotalSeconds - FrameTime);
            double ahead = nextFrame - clock.Elapsed.TotalSeconds;
            if (ahead > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }
        else
        {
            UnityWebRequest.WaitForRequests(TimeSpan.FromSeconds(10));
        }
        Host.Frame(FrameTime);
    }

    /// <summary>
    /// Runs one command; returns what it prints.
    /// </summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 3);
        string target = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "":
                return "";
            case "wait":
                for (int i = (int)Math.Round(double.Parse(target, System.Globalization.CultureInfo.InvariantCulture) / FrameTime); i > 0 && !Host.HasQuit; i--)
                {
                    Frame();
                }
                return "";
            case "click":
                string[] nameAndIndex = (target + (words.Length > 2 ? " " + words[2] : "")).Split('#');
                Button button = Host.SceneObjects().Select(g => g.GetComponent<Button>())
                    .Where(b => b != null && b.isActiveAndEnabled && b.interactable && (b.name == nameAndIndex[0] || Label(b.gameObject)?.text == nameAndIndex[0]))
                    .Skip(nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) - 1 : 0).FirstOrDefault();
                return button != null && Host.Click(button) ? "" : "? no active button " + nameAndIndex[0];
            case "type":
                TMP_InputField field = Host.SceneObjects().Where(g => g.name == target && g.activeInHierarchy).Select(g => g.GetComponent<TMP_InputField>()).FirstOrDefault(f => f != null);
                if (field == null)
                {
                    return "? no active input field " + target;
                }
                Host.Run(field.Select);
                field.text = words.Length > 2 ? words[2] : "";
                return "";
            case "key":
                Host.HoldKeys(target.Split('+').Select(Enum.Parse<KeyCode>).ToArray());
                Frame();
                return "";
            case "enter":
            case "exit":
                GameObject pointed = Host.SceneObjects().FirstOrDefault(g => g.name == target && g.activeInHierarchy);
                return pointed != null && Host.Point(pointed, words[0] == "enter") ? "" : "? nothing to point at named " + target;
            case "close":
                Host.Close();
                return "";
            case "show":
                return Show();
            default:
                return "? commands: wait S, click X[#n], type X TEXT, key K[+K2], enter X, exit X, close, show";
        }
    }

    /// <summary>
    /// What a person would see: the screen, then each active object that shows something through an
    /// enabled component, indented by depth. A button shows as [label], marked (off) when it is not
    /// interactable; an input field as {text}; an image as its sprite's name in angle brackets. A text
    /// or image that is not opaque white adds its colour as #RRGGBBAA; a button's label colour stands
    /// inside the brackets, and its image colour after them.
    /// </summary>
    public static string Show()
    {
        CanvasScaler scaler = Host.SceneObjects().Select(g => g.GetComponent<CanvasScaler>()).FirstOrDefault(c => c != null);
        StringBuilder screen = new StringBuilder("Screen " + UnityEngine.Screen.width + " x " + UnityEngine.Screen.height + (scaler != null ? ", canvas match " + scaler.matchWidthOrHeight : "") + "\n");
        HashSet<TMP_Text> labels = new HashSet<TMP_Text>();
        foreach (GameObject root in Host.SceneObjects().Where(g => g.transform.parent == null))
        {
            Print(root, 0, screen, labels);
        }
        return screen.ToString().TrimEnd();
    }

    private static void Print(GameObject g, int depth, StringBuilder screen, HashSet<TMP_Text> labels)
    {
        if (!g.activeInHierarchy)
        {
            return;
        }
        string indent = new string(' ', 2 * depth);
        List<string> parts = new List<string>();
        Button button = g.GetComponent<Button>();
        Graphic graphic = g.GetComponent<Graphic>();
        if (button != null && button.enabled && (graphic == null || graphic.enabled))
        {
            TMP_Text label = Label(g);
            labels.Add(label);
            parts.Add("[" + (label != null ? label.text + Colour(label.color) : g.name) + "]" + (graphic != null ? Colour(graphic.color) : "") + (button.interactable ? "" : " (off)"));
        }
        TMP_Text text = g.GetComponent<TMP_Text>();
        if (text != null && text.enabled && text.text.Length > 0 && !labels.Contains(text))
        {
            parts.Add(text.text.Replace("\n", "\n" + indent + "    ") + Colour(text.color));
        }
        TMP_InputField field = g.GetComponent<TMP_InputField>();
        if (field != null && field.enabled)
        {
            parts.Add("{" + field.shownText + "}");
        }
        Image image = g.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
        {
            parts.Add("<" + image.sprite.name + ">" + (button != null ? "" : Colour(image.color)));
        }
        Slider slider = g.GetComponent<Slider>();
        if (slider != null && slider.enabled)
        {
            parts.Add(slider.value.ToString());
        }
        if (parts.Count > 0)
        {
            screen.Append(indent + g.name + ": " + string.Join("  ", parts) + (Host.Selected == g ? "  (selected)" : "") + "\n");
        }
        for (int i = 0; i < g.transform.childCount; i++)
        {
            Print(g.transform.GetChild(i).gameObject, depth + 1, screen, labels);
        }
    }

    /// <summary>
    /// A colour that is not opaque white, as " #RRGGBBAA"; else nothing.
    /// </summary>
    private static string Colour(Color color)
    {
        Color32 c = color;
        return c.r == 255 && c.g == 255 && c.b == 255 && c.a == 255 ? "" : " #" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
    }

    /// <summary>
    /// A button's label: the first shown text below it.
    /// </summary>
    private static TMP_Text Label(GameObject button)
    {
        return Host.Tree(button).Skip(1).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<TMP_Text>()).FirstOrDefault(t => t != null && t.enabled);
    }
    #endregion
}
