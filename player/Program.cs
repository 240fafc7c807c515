// The host's part of Unity's player: it sets up scene 0, runs frames and turns lines of standard
// input into key presses, waits and button clicks, then prints the visible labels.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scene
{
    /// <summary>Template objects that the scripts clone and then look a component up on.</summary>
    static readonly Tuple<Type, string, Type>[] Templates =
    {
        Tuple.Create(typeof(TimedPhaseController), nameof(TimedPhaseController.PrefabHistoryMessage), typeof(HistoryMessage)),
        Tuple.Create(typeof(HelpController), nameof(HelpController.PrefabTitle), typeof(HelpTitle)),
        Tuple.Create(typeof(HelpController), nameof(HelpController.PrefabText), typeof(HelpText)),
        Tuple.Create(typeof(HelpController), nameof(HelpController.PrefabTexture), typeof(HelpTexture)),
        Tuple.Create(typeof(HelpController), nameof(HelpController.PrefabSubsection), typeof(HelpSubsection)),
        Tuple.Create(typeof(HelpController), nameof(HelpController.PrefabLink), typeof(HelpLink)),
        Tuple.Create(typeof(HelpController), nameof(HelpController.PrefabURLs), typeof(HelpURLs)),
        Tuple.Create(typeof(HelpController), nameof(HelpController.PrefabFAQQuestion), typeof(HelpQuestion)),
        Tuple.Create(typeof(HelpReference), nameof(HelpReference.PrefabTopicTemplate), typeof(HelpLink)),
        Tuple.Create(typeof(HelpFAQ), nameof(HelpFAQ.PrefabQuestion), typeof(HelpQuestion)),
    };

    /// <summary>Registers scene 0 and loads it: one object holding GameController and AudioController.</summary>
    public static void Load()
    {
        SceneManager.Register(0, SetUp);
        SceneManager.LoadScene(0);
    }

    /// <summary>A child of the owner with that name, holding T.</summary>
    static T Child<T>(Component owner, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.parent = owner.transform;
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    /// <summary>Children of the owner named name0, name1, …, each holding T.</summary>
    static T[] Children<T>(Component owner, string name, int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => Child<T>(owner, name + i)).ToArray();
    }

    /// <summary>A hidden page named after its class, as screens show one page at a time; a selection page gets its choices.</summary>
    static T Page<T>(Component owner, int choices = 0) where T : MenuPageBase
    {
        GameObject child = new GameObject(typeof(T).Name);
        child.SetActive(false);
        child.transform.parent = owner.transform;
        T page = child.AddComponent<T>();
        MenuPageSelectionsBase selections = page as MenuPageSelectionsBase;
        if (selections != null) selections.Choices = Children<SelectionButton>(page, "Choice", choices);
        return page;
    }

    static void SetUp()
    {
        GameObject root = new GameObject("GameController");
        root.AddComponent<GameController>();
        root.AddComponent<AudioController>();
        foreach (Tuple<Type, string, Type> template in Templates)
            foreach (Component owner in root.GetComponentsInChildren<Component>(true).Where(template.Item1.IsInstanceOfType))
                ((GameObject)template.Item1.GetField(template.Item2).GetValue(owner)).AddComponent(template.Item3);
        // The menu's sub-views start hidden, as its Back checks which one is open.
        // The whole menu fades in and out, labels included, and so does the options' language dialogue.
        foreach (InGameMenu menu in root.GetComponentsInChildren<InGameMenu>(true))
        {
            menu.CreditsParent.gameObject.SetActive(false);
            menu.OptionsParent.gameObject.SetActive(false);
            menu.GameOverviewParent.gameObject.SetActive(false);
            menu.OptionsParent.LanguageChangeDialogue.AddComponent<TweenAlpha>();
            menu.gameObject.AddComponent<UIPanel>();
            menu.TweenVisible = menu.gameObject.AddComponent<TweenAlpha>();
            menu.TweenVisible.from = 0f;
        }
        // Arrays that the scripts index up to a fixed count, which a bare scene leaves empty.
        foreach (UFOLandingMapView map in root.GetComponentsInChildren<UFOLandingMapView>(true))
        {
            map.PanicTextures = Children<UITexture>(map, "PanicTexture", (int)LocationType.NUM_LOCS);
            foreach (FieldInfo sprites in typeof(UFOLandingMapView).GetFields().Where(field => field.FieldType == typeof(UISprite[])))
                sprites.SetValue(map, Children<UISprite>(map, sprites.Name, 3));
        }
        foreach (TutorialAliens aliens in root.GetComponentsInChildren<TutorialAliens>(true))
            aliens.AlienViews = Children<SetupAlienView>(aliens, "AlienView", 5);
        // The tutorial window's library objects are templates: CreateElement shows each copy that it makes.
        foreach (TutorialWindow window in root.GetComponentsInChildren<TutorialWindow>(true))
            foreach (Component library in new Component[] { window.LibraryTitle, window.LibraryText, window.LibraryImage, window.LibraryAliens, window.LibraryActiveTask })
                library.gameObject.SetActive(false);
        foreach (GameOverCutsceneController gameOver in root.GetComponentsInChildren<GameOverCutsceneController>(true))
            gameOver.VictorySoldiers = Children<Transform>(gameOver, "VictorySoldier", 4).Select(soldier => soldier.gameObject).ToArray();

        GameController controller = root.GetComponent<GameController>();
        Child<UILabel>(controller.TitleScreen, "LblVersion").gameObject.AddComponent<UIVersion>();
        controller.TimedScreen.News.NewsLabels = Children<UILabel>(controller.TimedScreen.News, "NewsLabel", 3).ToList();

        // The set-up steps. Difficulty buttons follow the Difficulty enum, Tutorial first; player buttons count from one.
        // Each description's typewriter sits on its label, and there is a panic grid for each starting level, 0 to 4.
        SetupController setup = controller.SetupScreen;
        MenuPageBase difficulty = Page<SetupDifficulty>(setup, 5), players = Page<SetupNumPlayers>(setup, 4);
        SetupInvasionPage invasion = Page<SetupInvasionPage>(setup);
        invasion.EffectDesc = invasion.LblInvasionDesc.gameObject.AddComponent<TypewriterEffect>();
        SetupAlienPage alienPage = Page<SetupAlienPage>(setup);
        alienPage.TexAliens = Children<SetupAlienView>(alienPage, "AlienView", 6);
        alienPage.EffectDesc = alienPage.LblAlienThreatDesc.gameObject.AddComponent<TypewriterEffect>();
        SetupHQPage hq = Page<SetupHQPage>(setup);
        hq.EffectDesc = hq.LblHQDescription.gameObject.AddComponent<TypewriterEffect>();
        SetupPanic panic = Page<SetupPanic>(setup);
        panic.TexTokens = Children<UITexture>(panic, "Token", 6);
        panic.PanicLayouts = Children<UIGrid>(panic, "PanicLayout", 5);
        panic.EffectDesc = panic.LblPanicDescription.gameObject.AddComponent<TypewriterEffect>();
        setup.pages = new[] { difficulty, players, invasion, alienPage, hq, panic };

        // The resolution pages line up with the screen's steps: its instructions page wherever there is a step, then the
        // base (choice 1: destroyed), the panic track with a token per continent, the mission (choice 0: failed) and the
        // UFOs in orbit, 0 to 4.
        ResolutionController resolution = controller.ResolutionScreen;
        MenuPageBase step = resolution.InstructionsPage, xcomBase = Page<ResolutionXCOMBase>(resolution, 2);
        ResolutionPanicTrack track = Page<ResolutionPanicTrack>(resolution);
        track.ContinentTokens = Enumerable.Range(1, 6).Select(i => Child<ResolutionPanicTrackContinent>(track, ((LocationType)i).ToString())).ToArray();
        MenuPageBase mission = Page<ResolutionMission>(resolution, 2), ufos = Page<ResolutionUFOs>(resolution, 5);
        resolution.ResolutionPages = new[] { step, step, step, step, step, step, step, xcomBase, step, track, mission, step, step, ufos };
        resolution.FinalMissionResolutionPages = new[] { step, step, step, step, step, step, step, xcomBase, step, track, step, mission, step, step, ufos };
    }
}

public static class Program
{
    public static void Main()
    {
        Scene.Load();
        Engine.Step();
        PrintLabels();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            KeyCode key;
            if (words[0] == "wait")
                Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
            else if (Enum.TryParse(words[0], out key))
            {
                Engine.PressKey(key);
                Engine.Step();
            }
            else
                Engine.Step(() => Command(words[0], words.Length > 1 ? words[1] : null));
            PrintLabels();
        }
        if (!Engine.QuitRequested) Application.Quit();
    }

    /// <summary>Input as NGUI delivers it, inside a frame: a tap on one object, a pick in a popup list, a drop onto a grid, or a click by method name.</summary>
    static void Command(string verb, string argument)
    {
        string[] args = (argument ?? "").Split(new[] { ' ' }, 2);
        try
        {
            if (verb == "tap")
                Find(args[0]).SendMessage("OnClick");
            else if (verb == "select")
                Find(args[0]).GetComponent<UIPopupList>().value = args[1];
            else if (verb == "drop")
            {
                GameObject item = Find(args[0]);
                item.SendMessage("OnDragDropStart");
                item.transform.parent = Find(args[1]).transform;
                item.SendMessage("OnDragDropEnd");
            }
            else
                Click(verb, argument);
        }
        catch (Exception e)
        {
            Debug.LogError(e.InnerException ?? e);
        }
    }

    /// <summary>The first active object whose path is PATH or ends in /PATH.</summary>
    static GameObject Find(string path)
    {
        return Engine.AllObjects.First(o => o.activeInHierarchy && ("/" + PathOf(o.transform)).EndsWith("/" + path));
    }

    /// <summary>
    /// As NGUI's buttons do: the public method of that name runs on every active component that has it. With none active,
    /// it runs on the first inactive one, as a scene button can call a hidden screen.
    /// </summary>
    static void Click(string method, string argument)
    {
        var handlers = Engine.AllObjects.OrderBy(o => !o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>())
            .Select(target => Tuple.Create(target, target.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1))))
            .Where(handler => handler.Item2 != null).ToList();
        foreach (var handler in handlers.Where((handler, i) => i == 0 || handler.Item1.gameObject.activeInHierarchy).ToList())
            handler.Item2.Invoke(handler.Item1, argument == null ? null : new[] { Parse(argument, handler.Item2.GetParameters()[0].ParameterType) });
    }

    static object Parse(string text, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void PrintLabels()
    {
        foreach (UILabel label in Engine.AllObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<UILabel>()))
            if (label.enabled && !string.IsNullOrEmpty(label.text) && Shown(label.transform))
                Console.WriteLine(PathOf(label.transform) + ": " + label.text);
        Console.WriteLine("--");
    }

    /// <summary>False when a widget or panel on the object or above it has alpha 0.</summary>
    static bool Shown(Transform transform)
    {
        UIWidget widget = transform.GetComponent<UIWidget>();
        UIPanel panel = transform.GetComponent<UIPanel>();
        if ((widget != null && widget.alpha == 0f) || (panel != null && panel.alpha == 0f)) return false;
        return transform.parent == null || Shown(transform.parent);
    }

    static string PathOf(Transform transform)
    {
        return transform.parent == null ? transform.gameObject.name : PathOf(transform.parent) + "/" + transform.gameObject.name;
    }
}
