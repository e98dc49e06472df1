using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Example;
using TeltaNix.Manager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game with the example's scene, its saves in a folder of the test's own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string saves = Path.Combine(Path.GetTempPath(), "racing-test-" + Guid.NewGuid().ToString("N"));
        protected Scene scene;

        protected void Start(string kind = "race")
        {
            Host.Reset(saves, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
            scene = Scene.Load(kind);
            Host.Run(0.1f);
        }

        protected void Tap(string name, int n = 1)
        {
            Assert.True(scene.Tap(name, n), "no active button " + name);
            Host.Frame();
        }

        protected static void Wait(float seconds)
        {
            Host.Run(seconds);
        }

        protected bool Shows(string line)
        {
            return scene.Screen().Any(shown => shown.Trim() == line);
        }

        /// <summary>
        /// Steers, as a player's touches would, toward the nearest road object of that name until
        /// the round ends or the time is up.
        /// </summary>
        protected static void Drive(string target, float seconds)
        {
            for (float t = 0; t < seconds && !GameManager.instance.gameOver; t += Host.frameLength)
            {
                Transform next = null;
                foreach (Transform road in ObjectPooling.instance.GetComponentsInChildren<Transform>())
                {
                    if (road.name.StartsWith(target) && road.position.y > 0 && (next == null || road.position.y < next.position.y))
                    {
                        next = road;
                    }
                }
                int lane = (int)GameManager.instance.currentPlayer.lane;
                if (next != null && (int)next.position.x != lane)
                {
                    Host.Touch(next.position.x < lane ? 0 : UnityEngine.Screen.width - 1, 0);
                }
                Host.Frame();
            }
        }

        /// <summary>
        /// From the main menu: a race round until the car is wrecked, with a few coins first.
        /// </summary>
        protected void PlayRound()
        {
            Tap("Play");
            Wait(1);
            Tap("Go");
            Drive("Coin", 10);
            Drive("Obstacle car", 300);
            Wait(1.5f);
        }

        public void Dispose()
        {
            Host.Reset(saves, saves);
            Directory.Delete(saves, true);
        }
    }
}
