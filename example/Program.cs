// The example host: does Unity's part for the game's scripts and no more. It sets the layer and tag
// tables, fills the Resources table, builds each scene when the SceneManager loads it (Scenes.cs),
// starts at MainMenuScene and runs frames. Each input line is a tap on the active button of that
// name, `back`, `key NAME`, `stick X Y`, or `wait SECONDS`; after each line it prints the active
// scene and the texts on screen. An open alert takes the taps until it is answered, and a line it
// cannot read gets a one-line note.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    const float Frame = 1f / 30f;
    static Vector2 stick;

    static void Main()
    {
        Application.persistentDataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "save");
        Scenes.Setup();
        SceneManager.Load("MainMenuScene");
        Run(1f);
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            Console.WriteLine("> " + line);
            try { Handle(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("(cannot read " + line + ")");
            }
            Print();
            if (Application.QuitRequested) break;
        }
    }

    static void Handle(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Run(Number(words[1]));
                return;
            case "back":
                Press(KeyCode.Escape);
                break;
            case "key":
                Press(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "stick":
                Stick(new Vector2(Number(words[1]), Number(words[2])));
                break;
            default:
                Button button = Buttons().Where(b => Shows(b, words[0])).Skip(words.Length > 1 ? int.Parse(words[1]) - 1 : 0).FirstOrDefault();
                if (button != null) button.Press();
                else if (Alert() != null || !Scenes.Tap(words[0])) Console.WriteLine("(no active button " + words[0] + ")");
                break;
        }
        Run(1f);
    }

    static float Number(string word) { return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture); }

    // An open alert is the device's own dialog: until it is answered, only its buttons take taps.
    static Button[] Buttons()
    {
        Transform alert = Alert();
        return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable && (alert == null || b.transform.IsChildOf(alert))).ToArray();
    }

    static Transform Alert()
    {
        KTAlertView view = UnityEngine.Object.FindObjectOfType<KTAlertView>();
        return view != null && view.transform.childCount > 0 ? view.transform : null;
    }

    static string Name(Button button)
    {
        Image picture = button.GetComponentsInChildren<Image>().FirstOrDefault(i => i.sprite != null);
        return picture != null ? picture.sprite.name : button.name.Replace("(Clone)", "");
    }

    // A button is named by its picture where it shows one, else by its object's name.
    static bool Shows(Button button, string name) { return Name(button) == name || button.name.Replace("(Clone)", "") == name; }

    static void Press(KeyCode key)
    {
        Input.PressKey(key);
        EngineLoop.Tick(Frame);
    }

    // The stick stays where it was pushed until `stick 0 0`, as a thumb holding it would.
    static void Stick(Vector2 axis)
    {
        if (stick == Vector2.zero && axis != Vector2.zero)
        {
            MovingJoystick.Send("On_JoystickTouchStart", axis, Scenes.JoystickSpeed);
            MovingJoystick.Send("On_JoystickMoveStart", axis, Scenes.JoystickSpeed);
        }
        else if (stick != Vector2.zero && axis == Vector2.zero)
        {
            MovingJoystick.Send("On_JoystickMoveEnd", axis, Scenes.JoystickSpeed);
            MovingJoystick.Send("On_JoystickTouchUp", axis, Scenes.JoystickSpeed);
        }
        stick = axis;
    }

    static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += Frame)
        {
            if (stick != Vector2.zero) MovingJoystick.Send("On_JoystickMove", stick, Scenes.JoystickSpeed);
            EngineLoop.Tick(Frame);
        }
    }

    static void Print()
    {
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.text.Replace("\n", " "));
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("  " + label.text.Replace("\n", " "));
        foreach (var (rect, text) in GUI.FrameTexts)
            Console.WriteLine("  " + text);
        Console.WriteLine("  buttons: " + string.Join(", ", Buttons().Select(Name)));
    }
}
