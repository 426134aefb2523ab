// Starts the game in the host: builds the scene, then reads one command a line from standard
// input (see README). Settings: PLAYERPREFS_FILE, WWW_BASE_URL.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        PlayerPrefs.Load(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json");
        SceneBuilder.Build();
        Player player = new Player(Console.Out);
        player.Frames(2);
        string line;
        while (!player.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            player.Execute(line);
        }
        player.Execute("quit");
        return 0;
    }
}
