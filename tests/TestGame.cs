using System;
using System.IO;
using System.Linq;
using Xunit;

// The stand-in engine is one static scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the host does (same scene, same typed commands), with its own PlayerPrefs
/// folder, and keeps what it logs.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string saveDir;
    public readonly HostSession session;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public TestGame(string saveDir = null, params string[] panels)
    {
        this.saveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", this.saveDir);
        Console.SetOut(log);
        session = new HostSession(panels);
    }

    /// <summary>Runs typed commands; returns what they print.</summary>
    public string Do(params string[] lines)
    {
        return string.Join("\n", lines.Select(session.Execute));
    }

    public string Show()
    {
        return session.Execute("show");
    }

    /// <summary>Everything logged since the last call.</summary>
    public string TakeLog()
    {
        var text = log.ToString();
        log.GetStringBuilder().Clear();
        return text;
    }

    public void Dispose()
    {
        session.Execute("quit");
        Console.SetOut(console);
    }
}
