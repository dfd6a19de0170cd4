/*
 * Applies the command-line options to the static Screen, Application and PlayerPrefs settings,
 * then passes each line of standard input to one Game until it ends or input runs out, and finally
 * saves the preferences.
 */
using System;
using System.Linq;
using UnityEngine;

// dotnet run --project host [--screen WxH] [--platform NAME] [--prefs FILE]
// Starts the game on the main menu and reads the player's commands from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        // Options come in flag and value pairs; a trailing flag with no value is skipped silently.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--screen":
                    // "1080x1920" gives width 1080 and height 1920; a missing x or a part that is
                    // not a number throws.
                    int[] size = args[i + 1].Split('x').Select(int.Parse).ToArray();
                    Screen.width = size[0];
                    Screen.height = size[1];
                    break;
                case "--platform":
                    Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1], true);
                    break;
                case "--prefs":
                    PlayerPrefs.Path = args[i + 1];
                    break;
                default:
                    Console.Error.WriteLine("usage: host [--screen WxH] [--platform NAME] [--prefs FILE]");
                    return 2;
            }
        }

        Game game = new Game();
        string line;
        while (!game.Ended && (line = Console.ReadLine()) != null)
        {
            if (!game.Run(line))
            {
                Console.WriteLine(Game.COMMANDS);
            }
        }
        // Runs at end of input too, not only when the game ends.
        PlayerPrefs.Save();
        return 0;
    }
}
