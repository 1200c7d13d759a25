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
///   Component.Method [argument]   press a shown button whose OnClick calls that handler with that
///                                 argument; an argument for a handler without parameters picks
///                                 the component by its index or name (LevelButton.EnterLevel 5);
///                                 Component.field presses the button in that field whose OnClick
///                                 the game's code set to a lambda (PanelGoldShop.giftButton)
///   tap LAYER ROW COLUMN          touch the table card in that cell (Play screen)
///   tap hand | tap used | tap save  touch the hand pile, the used pile, the save slot (Play screen)
///   key KEYCODE                   press a key (Escape is the phone's back button)
///   scroll DY                     drag the shown scroll view (the map) DY units up, down if
///                                 negative, at most 100 units a frame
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
        Prepare();
        Host.Output = Console.WriteLine;
        Scene.Build();
        Host.Run(1);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
                Console.WriteLine("> " + line.Trim());
            Execute(line);
        }
    }

    /// <summary>
    /// Points AD_SERVERS at stubs/AdServers of the checkout and UNITY_PREFS_DIR at Prefs beside the
    /// program, unless they are set.
    /// </summary>
    public static void Prepare()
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
    }

    /// <summary>
    /// Runs one typed line (quit aside) and then half a second of frames; what it says goes to
    /// Host.Output.
    /// </summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        try
        {
            if (Command(words))
                Host.Run(0.5f);
        }
        catch (Exception e)
        {
            Host.Report("error: " + (e.InnerException ?? e).Message);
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
                return Tap(words);
            case "scroll":
                return Scroll(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        int dot = words[0].IndexOf('.');
        if (dot < 0)
        {
            Host.Report("unknown command: " + words[0]);
            return false;
        }
        return Press(words[0].Substring(0, dot), words[0].Substring(dot + 1), words.Length > 1 ? string.Join(" ", words.Skip(1)) : null);
    }

    static bool Press(string typeName, string methodName, string arg)
    {
        if (!Scene.EventSystem.activeSelf)
        {
            Host.Report("refused: input is off (EventSystem inactive)");
            return false;
        }
        List<Scene.Wire> calls = Scene.Roots.SelectMany(r => r.GetComponentsInChildren<Button>(true)).SelectMany(Calls).Where(w => w.target.GetType().Name == typeName && w.method == methodName
            && (string.Equals(w.arg, arg, StringComparison.OrdinalIgnoreCase) || w.arg == null && arg != null && Picks(w.target, arg))).ToList();
        Scene.Wire call = calls.FirstOrDefault(w => Shown(w.button));
        if (call == null)
        {
            Host.Report("refused: " + (calls.Count > 0 ? "the button for " + typeName + "." + methodName + " is not shown"
                : "no button calls " + typeName + "." + methodName + (arg == null ? "()" : "(" + arg + ")")));
            return false;
        }
        call.button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// What a click on the button calls: the scene's wires, a handler the game's code added
    /// (LevelButton.EnterLevel) and, for a lambda the game's code added, the field that holds the
    /// button (PanelGoldShop.giftButton).
    /// </summary>
    static IEnumerable<Scene.Wire> Calls(Button button)
    {
        return Host.Listeners(button).Select(call => Scene.Wired.Find(w => ReferenceEquals(w.call, call))
            ?? (call.Target is Component c && !call.Method.Name.StartsWith("<") ? new Scene.Wire { button = button, target = c, method = call.Method.Name } : Holder(button)))
            .Where(w => w != null);
    }

    static Scene.Wire Holder(Button button)
    {
        foreach (MonoBehaviour c in Scene.Roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)))
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                if (ReferenceEquals(f.GetValue(c), button) || f.GetValue(c) is Button[] list && list.Contains(button))
                    return new Scene.Wire { button = button, target = c, method = f.Name };
        return null;
    }

    static bool Shown(Button button)
    {
        return button.enabled && button.gameObject.activeInHierarchy && Touchable(button.transform);
    }

    // An open panel covers the screens, and a panel paused under another one (PanelBase.OnPause)
    // lets no touch through.
    static bool Touchable(Transform t)
    {
        bool onPanel = false;
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts)
                return false;
            onPanel |= t == PanelManager.instance.transform;
        }
        return onPanel || PanelManager.instance.panelStack.Count == 0;
    }

    static bool Picks(Component c, string pick)
    {
        FieldInfo index = c.GetType().GetField("index", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        return c.gameObject.name == pick || (index != null && index.GetValue(c).ToString() == pick);
    }

    static bool Tap(string[] words)
    {
        GameManager game = GameManager.instance;
        if (game == null || !game.gameObject.activeInHierarchy)
        {
            Host.Report("refused: the Play screen is not active");
            return false;
        }
        string cell = string.Join(" ", words.Skip(1));
        GameObject card = cell == "hand" ? game.handCardList.LastOrDefault() : cell == "used" ? game.usedCardList.FirstOrDefault()
            : game.tableCardList.FirstOrDefault(c => Cell(c.GetComponent<Card>()) == cell);
        if (card == null && cell != "save")
        {
            Host.Report("refused: no card at " + cell);
            return false;
        }
        Host.Touch(Camera.main.WorldToScreenPoint(card == null ? game.savePos : card.transform.position));
        return true;
    }

    static bool Scroll(float dy)
    {
        ScrollRect scroll = Scene.Roots.Where(r => r.activeSelf).SelectMany(r => r.GetComponentsInChildren<ScrollRect>()).FirstOrDefault(s => s.content != null);
        if (scroll == null || !Scene.EventSystem.activeSelf)
        {
            Host.Report(scroll == null ? "refused: no scroll view is shown" : "refused: input is off (EventSystem inactive)");
            return false;
        }
        // The finger moves at most 100 units a frame.
        int frames = (int)Math.Ceiling(Math.Abs(dy) / 100);
        for (int i = 0; i < frames; i++)
        {
            Host.Drag(scroll, dy / frames);
            Host.Step(0.05f);
        }
        return true;
    }

    static string Cell(Card card)
    {
        return card.x + " " + card.y + " " + card.z;
    }

    static void Show()
    {
        SceneManager scenes = SceneManager.instance;
        GameObject[][] screens = { scenes.mainGo, scenes.levelGo, scenes.playGo, scenes.feedGo };
        Host.Report("screen: " + string.Join(", ", screens.Where(s => s[0].activeSelf).Select(s => s[0].name)));
        Host.Report("panels: " + string.Join(", ", PanelManager.instance.GetComponentsInChildren<PanelBase>().Select(p => p.name)));
        foreach (GameObject root in Scene.Roots.Where(r => r.activeSelf))
        {
            string texts = string.Join(" | ", root.GetComponentsInChildren<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text));
            string buttons = string.Join(", ", root.GetComponentsInChildren<Button>().Where(b => b.enabled).SelectMany(Calls)
                .Select(w => w.target.GetType().Name + "." + w.method + (w.arg == null ? "" : " " + w.arg)).Distinct());
            if (texts.Length > 0)
                Host.Report(root.name + " texts: " + texts);
            if (buttons.Length > 0)
                Host.Report(root.name + " buttons: " + buttons);
        }
    }
}
