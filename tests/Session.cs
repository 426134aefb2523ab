/*
 * Starts the game for each test in this process and records everything it prints: a Session sends
 * Console output to its own log, loads a prefs file, seeds Unity's random, resets all static
 * fields through GameStatics, builds the scene and passes commands to a Player. Tests run one at a
 * time, because console, prefs, environment and statics are shared by the whole process.
 * StatsServer starts a separate dotnet process on a free loopback port and exposes the rows it
 * writes to a file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One start of the game in the host's scene, driven by the host's commands; its log is kept.
public sealed class Session : IDisposable
{
    readonly TextWriter console = Console.Out;
    public readonly StringWriter Log = new StringWriter();
    public readonly string PrefsFile;
    public readonly Player Player;

    public Session(string prefsFile = null, int seed = 7, string server = "http://127.0.0.1:9")
    {
        PrefsFile = prefsFile ?? Path.GetTempFileName();
        // A new temp file is created and deleted again, so a session without a given prefs file
        // starts from an empty path.
        if (prefsFile == null) File.Delete(PrefsFile);
        Environment.SetEnvironmentVariable("WWW_BASE_URL", server);
        Console.SetOut(Log);
        PlayerPrefs.Load(PrefsFile);
        UnityEngine.Random.InitState(seed);
        GameStatics.Reset();
        SceneBuilder.Build();
        Player = new Player(Log);
        Player.Frames(2);
    }

    public string Do(params string[] commands)
    {
        // Remembers how long the log is, so only the output of these commands is returned.
        int from = Log.GetStringBuilder().Length;
        foreach (string c in commands) Player.Execute(c);
        return Log.ToString().Substring(from);
    }

    public string Look() { return Do("look"); }

    public GUIState State { get { return GUIBase.getGUIBase().GuiState; } }

    public void Dispose()
    {
        Console.SetOut(console);
        // The session fails when the engine has logged any error, with every error listed in the
        // message.
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }
}

// Static state of the game's classes starts anew with each session, as in a fresh process: the
// first values are taken when the tests load, before any test changes them.
public static class GameStatics
{
    static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();

    [ModuleInitializer]
    internal static void Take()
    {
        // The Java classes' stand-ins are the device's and the store's, outside the app: they keep theirs.
        foreach (Type t in typeof(GameLoop).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && t.GetCustomAttribute<AndroidJavaStandInAttribute>() == null))
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) initial[f] = Fresh(f.GetValue(null));
    }

    public static void Reset()
    {
        foreach (KeyValuePair<FieldInfo, object> pair in initial) pair.Key.SetValue(null, Fresh(pair.Value));
    }

    static object Fresh(object value)
    {
        // Arrays are restored as copies and collections as new empty instances of the same type,
        // so one session's changes do not carry over into the next.
        if (value is Array) return ((Array)value).Clone();
        if (value is System.Collections.ICollection) return Activator.CreateInstance(value.GetType());
        return value;
    }
}

// The stats server stand-in as its own process on a loopback port.
public sealed class StatsServer : IDisposable
{
    readonly Process process;
    public readonly string Url;
    public readonly string StatsFile = Path.GetTempFileName();

    public StatsServer(params string[] options)
    {
        // Binding to port 0 lets the system choose a free port, which is then released for the
        // server.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.csproj"))) root = Path.GetDirectoryName(root);
        string dll = Directory.GetFiles(Path.Combine(root, "stubs", "StatsServer", "bin"), "StatsServer.dll", SearchOption.AllDirectories).First();
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string a in new[] { dll, port.ToString(), "--stats", StatsFile }.Concat(options)) info.ArgumentList.Add(a);
        process = Process.Start(info);
        // The constructor returns only after the server has written its first line of output.
        process.StandardOutput.ReadLine();
        Url = "http://127.0.0.1:" + port;
    }

    public string[] Rows { get { return File.ReadAllLines(StatsFile); } }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}
