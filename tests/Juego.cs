/*
 * Base for every test class. The constructor hooks Unity's log into a list and starts the game on
 * a new temporary data folder, and Dispose unhooks the log and deletes that folder. The helpers
 * drive the game by text commands and single frames, then read objects by name, the active scene
 * index and the log. Parallel runs are turned off for the assembly, so the static game and scene
 * are used by one test at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh: prefs cleared, a new data folder, its scene loaded anew.
public abstract class Juego : IDisposable
{
    /// <summary>
    /// Every log message in arrival order. Exceptions get an EXCEPTION prefix plus their stack
    /// trace, which NoExceptions filters on.
    /// </summary>
    protected List<string> log = new List<string>();
    /// <summary>
    /// A new GUID per test gives each test its own folder, so photos saved by one test are not
    /// counted by another.
    /// </summary>
    protected string data = Path.Combine(Path.GetTempPath(), "baptisterio-" + Guid.NewGuid());

    protected Juego()
    {
        Application.logMessageReceived += Collect;
        // The handler is attached before Game.Start, so messages logged while the game starts are
        // collected too.
        Game.Start(data);
    }

    void Collect(string message, string stackTrace, LogType type)
    {
        log.Add(type == LogType.Exception ? "EXCEPTION " + message + stackTrace : message);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Collect;
        if (Directory.Exists(data)) { Directory.Delete(data, true); }
    }

    protected void Do(params string[] commands)
    {
        // Game.Command returns an empty string on success and an error text otherwise, such as "no
        // object Nada". Each command in turn must succeed, so a test fails at the first bad one.
        foreach (string c in commands) { Assert.Equal("", Game.Command(c)); }
    }

    protected void Load(int scene)
    {
        // The loaded scene's objects are not in place right after LoadScene, so two frames are run
        // before a test looks them up.
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    protected static GameObject Obj(string name) { return Engine.Find(name); }
    protected static T Get<T>(string name) { return Engine.Find(name).GetComponent<T>(); }
    protected static string Show() { return Game.Show(); }
    protected static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }
    protected static Vector3 Pos(string name) { return Engine.Find(name).transform.position; }
    protected static object Field(object target, string name)
    {
        // Walks from the runtime type through its base types with DeclaredOnly, so a private field
        // declared in a base class is found. The nearest declaration wins, and an
        // ArgumentException carrying the name is thrown if no type has the field.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) { return f.GetValue(target); }
        }
        throw new ArgumentException(name);
    }

    protected void Until(Func<bool> condition, float seconds = 10)
    {
        // At 60 frames per simulated second, the default of 10 s allows 600 frames, and the loop
        // stops early once the condition holds. The closing assert checks the condition again, so
        // a timeout fails the test.
        for (int i = 0; i < seconds * 60 && !condition(); i++) { Engine.Frame(); }
        Assert.True(condition());
    }

    protected bool Logged(string line) { return log.Contains(line); }
    protected int Count(string line) { return log.Count(l => l == line); }
    /// <summary>
    /// Joins every exception entry so a failure shows them all. An empty string means none was
    /// logged.
    /// </summary>
    protected void NoExceptions() { Assert.Equal("", string.Join("\n", log.Where(l => l.StartsWith("EXCEPTION")))); }

    // Scene 2 with the opening skipped and the run to its destination done: the player has control.
    protected void Despierto()
    {
        Load(2);
        // The two Interact presses skip the opening and wake the player. RunCinematic then walks
        // the player to Destino, and the 6 s wait lets that finish.
        Do("wait 0.2", "press Interact", "press Interact", "send Player RunCinematic", "wait 6");
    }
}
