using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts scenes and drives them through the host's commands, as the program does.
/// </summary>
public static class TestHost
{
    // A new player: no save, then the scene.
    public static void Fresh(string scene = "Main")
    {
        PlayerPrefs.DeleteAll();
        Restart(scene);
    }

    // The game started again on the same save: a new world and new in-memory data.
    public static void Restart(string scene = "Main")
    {
        StandInPlayer.Reset();
        typeof(Singleton<GlobaldataManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Commands.Register();
        SceneManager.LoadScene(scene);
        StandInPlayer.Frame();
    }

    // Runs command lines; returns their output with the Debug lines printed meanwhile.
    public static string Run(string commands)
    {
        return Log(() =>
        {
            foreach (var line in commands.Split('\n'))
            {
                string o = Commands.Execute(line);
                if (o.Length > 0) StandInPlayer.Log(o);
            }
        });
    }

    // Everything Debug prints while the action runs.
    public static string Log(System.Action action)
    {
        var sb = new StringBuilder();
        var old = StandInPlayer.Log;
        StandInPlayer.Log = m => sb.AppendLine(m);
        try { action(); }
        finally { StandInPlayer.Log = old; }
        return sb.ToString();
    }
}
