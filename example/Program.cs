// The start: Unity's part of running the game. Builds the scene (race, story or challenge),
// runs frames and reads typed commands until the end of input or until the game quits.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument picks the scene and defaults to race; it also names the save
            // folder, so each kind keeps its own saves. Any word other than story or challenge
            // still builds the race stage.
            string kind = args.Length > 0 ? args[0] : "race";
            string saves = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "racing-game", kind);
            Host.Reset(saves, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
            Host.print = Console.WriteLine;
            Scene scene = Scene.Load(kind);
            // Runs the game for 0.1 seconds, as a wait command would, before the first command is
            // read.
            Host.Run(0.1f);
            Console.WriteLine("Commands: tap NAME [N], left, right, back, wait SECONDS, show");

            string line;
            while (!Host.quitRequested && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                int n = 1;
                switch (words[0])
                {
                    case "tap":
                        // A trailing number counts only after a name: "tap Leave 2" gives name
                        // Leave and n 2, while "tap 2" looks for a button named 2. A failed
                        // TryParse leaves n at 0, which is why the call passes 1 unless numbered.
                        bool numbered = words.Length > 2 && int.TryParse(words[words.Length - 1], out n);
                        string name = string.Join(" ", words, 1, words.Length - (numbered ? 2 : 1));
                        if (!scene.Tap(name, numbered ? n : 1))
                        {
                            Console.WriteLine("no active button " + name);
                        }
                        break;
                    case "left":
                    case "right":
                        // A touch on the left or right quarter of the screen, at half height, is
                        // the steering touch the info text describes.
                        Host.Touch(words[0] == "left" ? UnityEngine.Screen.width / 4 : UnityEngine.Screen.width * 3 / 4, UnityEngine.Screen.height / 2);
                        break;
                    case "back":
                        Host.PressKey(KeyCode.Escape);
                        break;
                    case "wait":
                        Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                        // wait, show and unknown commands skip the frame below; tap, left, right
                        // and back each end with one Host.Frame.
                        continue;
                    case "show":
                        scene.Screen().ForEach(Console.WriteLine);
                        continue;
                    default:
                        Console.WriteLine("unknown command " + words[0]);
                        continue;
                }
                Host.Frame();
            }
        }
    }
}
