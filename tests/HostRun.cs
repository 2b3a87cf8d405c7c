using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>Starts the built host as a user does: a typed script on standard input, its own save
/// folder, remote settings file, device id and PlayFab data file; answers what it printed.</summary>
class HostRun
{
    public static readonly string[] Start = { "tap Accept", "wait 0.5", "tap Play", "wait 1" };
    public static readonly string[] ClimbAndFall = { "down 540 900", "up", "wait 0.4", "down 540 900", "wait 1.6", "up", "wait 3" };

    public readonly string Folder = Path.Combine(Path.GetTempPath(), "climb-" + Guid.NewGuid().ToString("N"));
    public string Remote = "TutorialScore=0";
    public string Device = "device-a";
    public string PlayFabFile;
    public bool Offline;

    public HostRun()
    {
        Directory.CreateDirectory(Folder);
        PlayFabFile = Path.Combine(Folder, "playfab.json");
    }

    public string Run(params object[] script)
    {
        string remote = Path.Combine(Folder, "remote.txt");
        File.WriteAllText(remote, Remote.Replace(';', '\n'));
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = Folder
        };
        start.Environment["CLIMB_SAVE_DIR"] = Path.Combine(Folder, "save");
        start.Environment["CLIMB_REMOTE_SETTINGS"] = remote;
        start.Environment["CLIMB_DEVICE_ID"] = Device;
        start.Environment["CLIMB_PLAYFAB_DATA"] = PlayFabFile;
        start.Environment["CLIMB_PLAYFAB_OFFLINE"] = Offline ? "1" : "0";
        using (Process host = Process.Start(start))
        {
            var lines = script.SelectMany(s => s as string[] ?? new[] { (string)s });
            host.StandardInput.Write(string.Join("\n", lines) + "\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    /// <summary>A second device's run on the PlayFab file where device-a has posted 81.</summary>
    public static HostRun SecondDevice()
    {
        var first = new HostRun();
        first.Run(Start, ClimbAndFall, "tap Restart", "wait 2");
        return new HostRun { Device = "device-b", PlayFabFile = first.PlayFabFile };
    }

    /// <summary>The last screen that `show` printed.</summary>
    public static string Screen(string output)
    {
        int start = output.LastIndexOf("--- screen");
        return output.Substring(start, output.IndexOf("\n---\n", start) - start);
    }

    public static int Count(string output, string text)
    {
        return output.Split(text).Length - 1;
    }
}
