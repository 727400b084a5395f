// The start: what the Unity player does for this game. It loads the first scene ("Authenticate"), gives each scene
// the objects it holds (host/Scenes/<name>.xml; engine scenes are not written), points the hosts the code names
// at this machine (host/hosts), and runs the frame loop on the screen and finger commands of standard input.
using System;
using System.IO;
using System.Reflection;
using UnityEngine.StandIn;

public static class Start
{
    public static string Folder
    {
        get
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "host", "Scenes");
                if (Directory.Exists(candidate))
                    return Path.Combine(d.FullName, "host");
            }
            foreach (AssemblyMetadataAttribute a in typeof(Start).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
            {
                if (a.Key == "HostPath" && Directory.Exists(Path.Combine(a.Value, "Scenes")))
                    return Path.GetFullPath(a.Value);
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "host");
        }
    }

    // The scenes, and the hosts table: "name[:port] address:port" a line.
    public static void Prepare()
    {
        string folder = Folder;
        foreach (string file in Directory.GetFiles(Path.Combine(folder, "Scenes"), "*.xml"))
        {
            Player.RegisterScene(Path.GetFileNameWithoutExtension(file), () => Player.LoadSceneObjects(file));
        }
        string hosts = Path.Combine(folder, "hosts");
        if (File.Exists(hosts))
        {
            foreach (string line in File.ReadAllLines(hosts))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2 && !parts[0].StartsWith("#"))
                    Player.Hosts[parts[0]] = parts[1];
            }
        }
    }

    public static int Main(string[] args)
    {
        Prepare();
        Player.LoadFirstScene("Authenticate");
        Player.Run(Console.In);
        return 0;
    }
}
