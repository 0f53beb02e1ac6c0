using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts from an empty world, with a home folder of its own for saves.</summary>
    public abstract class World : IDisposable
    {
        protected readonly string home = Path.Combine(Path.GetTempPath(), "station-tests", Guid.NewGuid().ToString("N"));

        protected World()
        {
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Host.Reset();
        }

        public void Dispose()
        {
            Host.Reset();
            Directory.Delete(home, true);
        }

        protected static int Count(string logLine) => Host.Log.Count(l => l.Contains(logLine));

        /// <summary>Runs example commands, one a line, and returns what the last one printed.</summary>
        protected static string Run(params string[] commands) => commands.Select(Example.Commands.Run).ToList().LastOrDefault();

        /// <summary>From the start through the menu into the station.</summary>
        protected static void StartGame()
        {
            Example.Commands.Start();
            Run("click ButtonStart", "click ButtonStartGame", "wait 1");
        }

        protected static InventorySystem.Item ItemAsset(string name) => Resources.Load<InventorySystem.Item>("Items/" + name);

        protected static Transform Find(string name) => System.Array.Find(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == name);

        /// <summary>Into the station, then the player set down next to an object and the interaction delay waited out.</summary>
        protected static void StandBeside(string name, Vector3 offset)
        {
            StartGame();
            Find("Player").position = Find(name).position + offset;
            Run("wait 1");
        }

        protected static string InputMap => UnityEngine.Object.FindObjectOfType<UnityEngine.InputSystem.PlayerInput>().currentActionMap.name;

        protected string SavePath => Path.Combine(home, ".config", "unity3d", "SpaceStation", "saveData.json");
    }
}
