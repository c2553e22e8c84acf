// Plays the engine's part: builds the scene, runs frames at 1/60 s and reads commands from standard
// input (swipe up|down|left|right, tap NAME, back, wait SECONDS, state).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        // SCREEN_SIZE takes WIDTHxHEIGHT, such as 1080x1920, applied full screen before the scene
        // is built; a malformed value makes int.Parse throw.
        string size = Environment.GetEnvironmentVariable("SCREEN_SIZE");
        if (!string.IsNullOrEmpty(size))
        {
            string[] parts = size.Split('x');
            Screen.SetResolution(int.Parse(parts[0]), int.Parse(parts[1]), true);
        }

        Player player = new Player(Scene.Build());
        // One second of frames lets the scene settle before the first command is read.
        player.Wait(1f);

        string line;
        while (!Application.IsQuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without echo.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            // Only the first space splits, so "tap quit yes" gives the command tap and the
            // argument "quit yes".
            string[] words = line.Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "swipe":
                    Direction direction;
                    // Case is ignored, so Up and up both work; None is refused because Swipe would
                    // turn it into a rightward drag.
                    if (!Enum.TryParse(argument, true, out direction) || direction == Direction.None)
                    {
                        Console.WriteLine("swipe up, down, left or right");
                        continue;
                    }
                    player.Swipe(direction);
                    break;
                case "tap":
                    if (!player.Tap(argument))
                    {
                        Console.WriteLine("no button '" + argument + "' is shown");
                    }
                    break;
                case "back":
                    player.Back();
                    break;
                case "wait":
                    player.Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                    // wait, state and unknown commands continue past the one-second settle below,
                    // which only swipe, tap and back reach.
                    continue;
                case "state":
                    Console.Write(player.State());
                    continue;
                default:
                    Console.WriteLine("commands: swipe DIR, tap NAME, back, wait SECONDS, state");
                    continue;
            }
            player.Wait(1f);
        }
        if (Application.IsQuitRequested)
        {
            Console.WriteLine("application quit");
        }
        return 0;
    }
}
