// The stand-in for the Unity player: it sets up what the project's settings give, loads scene 0,
// then runs frames and sends input and messages as typed on standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Game
{
    /// <summary>
    /// Clears the static state a previous run leaves behind (engine, prefs, FMOD parameters) before
    /// setting up, so Start can run again in one process. A null dataPath keeps the default Data
    /// folder under the current directory.
    /// </summary>
    public static void Start(string dataPath = null)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        FMODUnity.RuntimeManager.StudioSystem.parameters.Clear();
        if (dataPath != null) { Application.dataPath = dataPath; }
        LocalizationSettings.AvailableLocales.Locales.Clear();
        LocalizationSettings.AvailableLocales.Locales.Add(new Locale("es", "Spanish"));
        LocalizationSettings.AvailableLocales.Locales.Add(new Locale("en", "English"));
        // Spanish was added first, so index 0 selects it.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[0];
        SceneManager.builders[0] = Scenes.Logo;
        SceneManager.builders[1] = Scenes.Menu;
        SceneManager.builders[2] = Scenes.Juego;
        SceneManager.builders[3] = Scenes.Finales;
        // LoadScene only records index 0 as pending and calls no builder itself; Engine.Frame is
        // then called once.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    public static string Command(string line)
    {
        // Empty words are dropped, so extra spaces are harmless. A blank line answers an empty
        // string, which Main does not print.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) { return ""; }
        // Everything after the command word, so button names may hold spaces: "hold Fire 1" sets
        // the button "Fire 1".
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(words[1]));
                return "";
            // The button is set for one Engine.Frame and cleared for the next, so the game gets
            // one frame with it held and one without.
            case "press":
                Input.SetButton(rest, true);
                Engine.Frame();
                Input.SetButton(rest, false);
                Engine.Frame();
                return "";
            // hold and release run no frame: the change is seen only once a later wait or press
            // runs frames.
            case "hold":
            case "release":
                Input.SetButton(rest, words[0] == "hold");
                return "";
            case "axis":
                // The last word is the value and the words between are the axis name: "axis Mouse
                // X 0.5" sets "Mouse X" to 0.5.
                Input.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Number(words.Last()));
                return "";
            case "send":
                // Words from the fourth on form one argument, so "send Panel SetText hola mundo"
                // passes "hola mundo". With only three words the method gets no argument.
                return Send(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
            case "move":
                GameObject what = Engine.Find(words[1]), where = Engine.Find(words[2]);
                if (what == null || where == null) { return "no object " + (what == null ? words[1] : words[2]); }
                what.transform.position = where.transform.position;
                return "";
            case "slide":
                Slider slider = Engine.Find(words[1])?.GetComponent<Slider>();
                if (slider == null) { return "no slider " + words[1]; }
                slider.value = Number(words[2]);
                return "";
            case "show":
                return Show();
        }
        return "unknown command: " + words[0];
    }

    /// <summary>
    /// Parsed with the invariant culture, so decimals take a dot whatever the machine's culture.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static string Send(string objectName, string method, string arg)
    {
        GameObject go = Engine.Find(objectName);
        if (go == null) { return "no object " + objectName; }
        // A missing "@" target is reported before any method runs, so a bad argument calls
        // nothing.
        if (arg != null && arg.StartsWith("@") && Engine.Find(arg.Substring(1)) == null) { return "no object " + arg.Substring(1); }
        bool sent = false;
        // Every component whose method of that name takes one parameter when an argument is given,
        // and none otherwise, is called; each gets the argument converted to its own parameter
        // type.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = Engine.Method(mb.GetType(), method);
            if (m == null || m.GetParameters().Length != (arg == null ? 0 : 1)) { continue; }
            object[] args = arg == null ? new object[0] : new[] { Argument(arg, m.GetParameters()[0].ParameterType) };
            Engine.Invoke(mb, m, args);
            sent = true;
        }
        return sent ? "" : "no method " + method + " on " + objectName;
    }

    static object Argument(string arg, Type type)
    {
        if (arg.StartsWith("@"))
        {
            GameObject target = Engine.Find(arg.Substring(1));
            return type == typeof(GameObject) ? target : (object)target.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        }
        if (type == typeof(string)) { return arg; }
        return Convert.ChangeType(Number(arg), type, CultureInfo.InvariantCulture);
    }

    public static string Show()
    {
        StringBuilder s = new StringBuilder("scene " + SceneManager.GetActiveScene().buildIndex + "\n");
        // Active objects are listed in Engine.Objects order with their visible text, playing video
        // clip, playing sounds (paused ones marked) and enabled slider values, then every FMOD
        // global parameter.
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            Graphic graphic = go.GetComponent<Graphic>();
            // Text comes only from an enabled Graphic, trying Text before TextMesh Pro. Empty text
            // adds no line.
            string text = graphic == null || !graphic.enabled ? null : (graphic as Text)?.text ?? (graphic as TextMeshProUGUI)?.text;
            if (!string.IsNullOrEmpty(text)) { s.Append("text " + go.name + ": " + text + "\n"); }
            VideoPlayer video = go.GetComponent<VideoPlayer>();
            if (video != null && video.isPlaying) { s.Append("clip " + video.clip.name + "\n"); }
            foreach (FMODUnity.StudioEventEmitter e in go.GetComponents<FMODUnity.StudioEventEmitter>())
            {
                e.EventInstance.getPaused(out bool paused);
                if (e.IsPlaying()) { s.Append("sound " + e.EventReference.Path + (paused ? " (paused)" : "") + "\n"); }
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null && slider.enabled) { s.Append("slider " + go.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture) + "\n"); }
        }
        foreach (var p in FMODUnity.RuntimeManager.StudioSystem.parameters)
        {
            s.Append("parameter " + p.Key + ": " + p.Value.ToString(CultureInfo.InvariantCulture) + "\n");
        }
        return s.ToString().TrimEnd();
    }
}

public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        // The quit flag is checked before each read, so after a command calls Application.Quit no
        // further line is read; end of input also ends the loop.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string answer = Game.Command(line);
            if (answer.Length > 0) { Console.WriteLine(answer); }
        }
    }
}
