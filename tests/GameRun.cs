using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// Runs the game the way a player does, through the example host, with its own persistent data
/// folder. Send gives back what the game printed for those commands.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "cupgame-" + Guid.NewGuid().ToString("N"));
    readonly StringBuilder errors = new StringBuilder();
    Process process;

    public GameRun(params string[] settings)
    {
        Start(settings);
    }

    /// <summary>Starts (again) on the same data folder; settings are NAME=VALUE environment variables.</summary>
    public string Start(params string[] settings)
    {
        Stop();
        var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
        };
        psi.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataDir;
        psi.Environment["UNITY_RANDOM_SEED"] = "7";
        foreach (var s in settings)
            psi.Environment[s.Split('=')[0]] = s.Split('=')[1];
        process = Process.Start(psi);
        process.ErrorDataReceived += (o, e) => { if (e.Data != null) lock (errors) errors.AppendLine(e.Data); };
        process.BeginErrorReadLine();
        return Send();
    }

    /// <summary>Sends commands (one a line, or separated by ';') and returns the output they caused.</summary>
    public string Send(string commands = "")
    {
        process.StandardInput.WriteLine(commands.Replace(";", "\n") + "\n__sync");
        process.StandardInput.Flush();
        var output = new StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "Unknown command: __sync")
            output.AppendLine(line);
        lock (errors) Assert.True(errors.Length == 0, errors.ToString());
        // A command the host could not run (a wrong name, a missing object) fails the test too.
        Assert.DoesNotContain("Error: ", output.ToString());
        Assert.DoesNotContain("Unknown command", output.ToString());
        return output.ToString();
    }

    /// <summary>A first run past the update notice and the tutorial, at the menu.</summary>
    public static GameRun Ready(params string[] settings)
    {
        var g = new GameRun(settings);
        g.Send("Buttons.CancelUpdateInfo;wait 1;Buttons.Play;wait 11;tap Cup1;wait 3");
        return g;
    }

    /// <summary>From a round's start, waits out each shuffle and picks the ball's cup.</summary>
    public string PlayTo(int picks)
    {
        var o = "";
        for (int i = 0; i < picks; i++)
        {
            Send("wait 11");
            o += Send("tap " + BallCup());
        }
        return o;
    }

    /// <summary>Waits out the shuffle and picks a cup without the ball.</summary>
    public string Lose()
    {
        Send("wait 11");
        return Send("tap " + (BallCup() == "Cup1" ? "Cup2" : "Cup1") + ";wait 3");
    }

    /// <summary>The cup the ball is under, from the screen listing.</summary>
    public string BallCup()
    {
        foreach (var line in Send("show").Split('\n'))
            if (line.Trim().EndsWith("/Ball") && line.Contains("/Cup"))
                return line.Trim().Split('/')[^2];
        return null;
    }

    void Stop()
    {
        if (process == null) return;
        process.StandardInput.Close();
        process.WaitForExit(20000);
        process.Dispose();
        process = null;
    }

    public void Dispose()
    {
        Stop();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }
}
