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

    /// <summary>Children of the owner named name0, name1, …, each holding T.</summary>
    static T[] Children<T>(Component owner, string name, int count) where T : Component
    {
        T[] children = new T[count];
        for (int i = 0; i < count; i++)
        {
            GameObject child = new GameObject(name + i);
            child.transform.parent = owner.transform;
            children[i] = child.GetComponent<T>() ?? child.AddComponent<T>();
        }
        return children;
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
        foreach (InGameMenu menu in root.GetComponentsInChildren<InGameMenu>(true))
        {
            menu.CreditsParent.gameObject.SetActive(false);
            menu.OptionsParent.gameObject.SetActive(false);
        }
        // Arrays that the scripts index up to a fixed count, which a bare scene leaves empty.
        foreach (UFOLandingMapView map in root.GetComponentsInChildren<UFOLandingMapView>(true))
            map.PanicTextures = Children<UITexture>(map, "PanicTexture", (int)LocationType.NUM_LOCS);
        foreach (TutorialAliens aliens in root.GetComponentsInChildren<TutorialAliens>(true))
            aliens.AlienViews = Children<SetupAlienView>(aliens, "AlienView", 5);
        foreach (GameOverCutsceneController gameOver in root.GetComponentsInChildren<GameOverCutsceneController>(true))
            gameOver.VictorySoldiers = Children<Transform>(gameOver, "VictorySoldier", 4).Select(soldier => soldier.gameObject).ToArray();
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
            {
                Click(words[0], words.Length > 1 ? words[1] : null);
                Engine.Step();
            }
            PrintLabels();
        }
        if (!Engine.QuitRequested) Application.Quit();
    }

    /// <summary>As NGUI's buttons do: the public method of that name runs on every active component that has it.</summary>
    static void Click(string method, string argument)
    {
        foreach (MonoBehaviour target in Engine.AllObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()))
        {
            MethodInfo handler = target.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (handler == null) continue;
            try
            {
                handler.Invoke(target, argument == null ? null : new[] { Parse(argument, handler.GetParameters()[0].ParameterType) });
            }
            catch (Exception e)
            {
                Debug.LogError(e.InnerException ?? e);
            }
        }
    }

    static object Parse(string text, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void PrintLabels()
    {
        foreach (UILabel label in Engine.AllObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<UILabel>()))
            if (label.enabled && !string.IsNullOrEmpty(label.text))
                Console.WriteLine(PathOf(label.transform) + ": " + label.text);
        Console.WriteLine("--");
    }

    static string PathOf(Transform transform)
    {
        return transform.parent == null ? transform.gameObject.name : PathOf(transform.parent) + "/" + transform.gameObject.name;
    }
}
