using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds and loads the scene, runs frames on simulated time and takes typed lines from
/// standard input (a file can be piped in), one command a line:
///   Component.Method [argument]   press the button whose OnClick calls that handler on an active
///                                 component; an argument for a handler without parameters picks
///                                 the component by its index or name (LevelButton.EnterLevel 5)
///   tap LAYER ROW COLUMN          touch the table card in that cell (Play screen)
///   tap hand | tap used | tap save  touch the hand pile, the used pile, the save slot (Play screen)
///   key KEYCODE                   press a key (Escape is the phone's back button)
///   wait SECONDS                  let time pass
///   show                          the active screen, the open panels, visible texts and buttons
///   quit
/// Half a second of frames runs after each command. AD_SERVERS (the ad servers' replies in
/// stubs/AdServers) and UNITY_PREFS_DIR (Prefs beside the program) are set unless already set.
/// </summary>
public static class Program
{
    public static void Main()
    {
        if (Environment.GetEnvironmentVariable("AD_SERVERS") == null)
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.slnx")))
                dir = dir.Parent;
            if (dir != null)
                Environment.SetEnvironmentVariable("AD_SERVERS", Path.Combine(dir.FullName, "stubs", "AdServers"));
        }
        if (Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") == null)
        {
            string prefs = Path.Combine(AppContext.BaseDirectory, "Prefs");
            Directory.CreateDirectory(prefs);
            Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefs);
        }
        Host.Output = Console.WriteLine;
        Scene.Build();
        Host.Run(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit")
                break;
            try
            {
                if (Command(words))
                    Host.Run(0.5f);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Runs one typed command; true when frames should follow.
    /// </summary>
    static bool Command(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return false;
            case "show":
                Show();
                return false;
            case "key":
                Host.PressKey(Enum.Parse<KeyCode>(words[1], true));
                return true;
            case "tap":
                Tap(words);
                return true;
        }
        int dot = words[0].IndexOf('.');
        if (dot < 0)
        {
            Console.WriteLine("unknown command: " + words[0]);
            return false;
        }
        return Press(words[0].Substring(0, dot), words[0].Substring(dot + 1), words.Length > 1 ? string.Join(" ", words.Skip(1)) : null);
    }

    static bool Press(string typeName, string methodName, string arg)
    {
        List<MonoBehaviour> all = Scene.Roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).Where(c => c.GetType().Name == typeName).ToList();
        if (all.Count == 0)
        {
            Console.WriteLine("refused: no " + typeName + " in the scene");
            return false;
        }
        MethodInfo m = Scene.Method(all[0].GetType(), methodName, arg);
        string pick = null;
        if (m == null && arg != null && (m = Scene.Method(all[0].GetType(), methodName, null)) != null)
        {
            pick = arg;
            arg = null;
        }
        if (m == null)
        {
            Console.WriteLine("refused: " + typeName + " has no method " + methodName + (arg == null ? "()" : "(" + arg + ")"));
            return false;
        }
        List<MonoBehaviour> active = all.Where(c => c.enabled && c.gameObject.activeInHierarchy && (pick == null || Picks(c, pick))).ToList();
        if (active.Count == 0)
        {
            Console.WriteLine("refused: " + typeName + (pick == null ? "" : " " + pick) + " is not active");
            return false;
        }
        if (!Scene.EventSystem.activeSelf)
        {
            Console.WriteLine("refused: input is off (EventSystem inactive)");
            return false;
        }
        Scene.Wire wire = Scene.Wired.Where(w => active.Any(c => c == w.target) && w.method == methodName && string.Equals(w.arg, arg, StringComparison.OrdinalIgnoreCase))
            .OrderBy(w => !w.button.gameObject.activeInHierarchy).FirstOrDefault();
        if (wire != null)
            wire.button.onClick.Invoke();
        else
            m.Invoke(active[0], arg == null ? null : new[] { Scene.Parse(arg, m.GetParameters()[0].ParameterType) });
        return true;
    }

    static bool Picks(Component c, string pick)
    {
        FieldInfo index = c.GetType().GetField("index", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        return c.gameObject.name == pick || (index != null && index.GetValue(c).ToString() == pick);
    }

    static void Tap(string[] words)
    {
        GameManager game = GameManager.instance;
        if (game == null || !game.gameObject.activeInHierarchy)
        {
            Console.WriteLine("refused: the Play screen is not active");
            return;
        }
        string cell = string.Join(" ", words.Skip(1));
        GameObject card = cell == "hand" ? game.handCardList.LastOrDefault() : cell == "used" ? game.usedCardList.FirstOrDefault()
            : game.tableCardList.FirstOrDefault(c => Cell(c.GetComponent<Card>()) == cell);
        if (card == null && cell != "save")
        {
            Console.WriteLine("refused: no card at " + cell);
            return;
        }
        Host.Touch(Camera.main.WorldToScreenPoint(card == null ? game.savePos : card.transform.position));
    }

    static string Cell(Card card)
    {
        return string.Join(" ", new[] { "x", "y", "z" }.Select(f => typeof(Card).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(card)));
    }

    static void Show()
    {
        SceneManager scenes = SceneManager.instance;
        GameObject[][] screens = { scenes.mainGo, scenes.levelGo, scenes.playGo, scenes.feedGo };
        Console.WriteLine("screen: " + string.Join(", ", screens.Where(s => s[0].activeSelf).Select(s => s[0].name)));
        Console.WriteLine("panels: " + string.Join(", ", PanelManager.instance.GetComponentsInChildren<PanelBase>().Select(p => p.name)));
        foreach (GameObject root in Scene.Roots.Where(r => r.activeSelf))
        {
            string texts = string.Join(" | ", root.GetComponentsInChildren<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text));
            string buttons = string.Join(", ", Scene.Wired.Where(w => w.button.gameObject.activeInHierarchy && Under(w.button.transform, root.transform))
                .Select(w => w.target.GetType().Name + "." + w.method + (w.arg == null ? "" : " " + w.arg)).Distinct());
            if (texts.Length > 0)
                Console.WriteLine(root.name + " texts: " + texts);
            if (buttons.Length > 0)
                Console.WriteLine(root.name + " buttons: " + buttons);
        }
    }

    static bool Under(Transform t, Transform root)
    {
        while (t != null && t != root)
            t = t.parent;
        return t != null;
    }
}
