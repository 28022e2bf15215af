using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the Player does, in the game's folder, with a fresh persistent data folder,
/// and keeps what it prints.
/// </summary>
public class Session : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "insecten-tests", Guid.NewGuid().ToString("N"));
    public Commands Commands;
    private readonly TextWriter console = Console.Out;

    public Session()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "src", "Assembly-CSharp.csproj"))) dir = Path.GetDirectoryName(dir);
        Directory.SetCurrentDirectory(Path.Combine(dir, "src"));
        Directory.CreateDirectory(DataPath);
        Application.persistentDataPath = DataPath;
        Console.SetOut(Output);
    }

    /// <summary>Starts (or restarts) the game on the same persistent data.</summary>
    public Session Start()
    {
        Commands = Commands.StartGame(Output);
        return this;
    }

    /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        int from = Output.GetStringBuilder().Length;
        foreach (string line in lines) Commands.Execute(line);
        return Output.ToString().Substring(from);
    }

    public string Show() { return Run("show"); }

    public T Find<T>(string name) where T : Component { return Commands.Find(name).GetComponent<T>(); }

    public GameManager Game { get { return GameObject.Find("GameManager").GetComponent<GameManager>(); } }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Directory.Delete(DataPath, true);
    }
}
