using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A player at the host: a game started on the main menu, signed out (and no sign-in at start), its log kept.
public abstract class HostTest : TestPrefs, IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter _consoleM = Console.Out;
    private Game _gameM;

    protected HostTest()
    {
        // Debug.Log writes to the console, so each test's log is collected here.
        Console.SetOut(Log);
        // Common_OnlinePlay.Instance is static and outlives a test, so each test starts signed
        // out.
        Common_OnlinePlay.Instance.LogOut();
    }

    // Started at first use, so that a test can set PlayerPrefs first.
    protected Game Game
    {
        get { return _gameM ??= new Game(); }
    }

    public void Dispose()
    {
        Console.SetOut(_consoleM);
    }

    protected void Play(params string[] commands)
    {
        Assert.All(commands, command => Assert.True(Game.Run(command), command));
    }

    // The log from here on: what the next commands write.
    protected string LogFrom(Action play)
    {
        int start = Log.ToString().Length;
        play();
        return Log.ToString().Substring(start);
    }

    // The line of the screen that starts with NAME (after its indentation).
    protected string Line(string name)
    {
        // Null when no line starts with NAME.
        return Game.Show().Split('\n').Select(line => line.Trim()).FirstOrDefault(line => line.StartsWith(name));
    }

    // The host as a separate process, for what Common_StaticData keeps for the life of a process.
    protected static string RunHost(string commands, params string[] options)
    {
        // The host reads the prefs file at PlayerPrefs.Path, so values a test sets must be saved
        // first.
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        foreach (string option in options.Concat(new[] { "--prefs", PlayerPrefs.Path }))
        {
            start.ArgumentList.Add(option);
        }
        using Process host = Process.Start(start);
        host.StandardInput.Write(commands);
        // Closing input ends the command list; the whole output is read before waiting, so a full
        // pipe cannot hold the host.
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return output;
    }
}
