using System;
using System.IO;
using Common;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>Starts the game through the host, as the README's start command does, on a fresh persistentDataPath.</summary>
    public static class Play
    {
        public static string DataDir { get; private set; }

        /// <summary>A first launch: a new persistentDataPath, then the host's commands; returns the screen.</summary>
        public static string Start(params string[] commands)
        {
            DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            return Restart(commands);
        }

        /// <summary>A new process on the same persistentDataPath (the saved profile stays).</summary>
        public static string Restart(params string[] commands)
        {
            Environment.SetEnvironmentVariable(Application.PersistentDataVariable, DataDir);
            Debug.toConsole = false;
            Host.Program.Run(commands);
            return Host.Program.Screen();
        }

        /// <summary>Further commands in the running game; returns the screen.</summary>
        public static string Do(params string[] commands)
        {
            foreach (string[] c in Host.Program.Split(commands))
            {
                Host.Program.Do(c);
            }
            return Host.Program.Screen();
        }

        public static GameManeger Game { get { return Singleton<GameManeger>.Instance; } }

        public static T Find<T>(int index = 0) where T : Component
        {
            return (T)Host.Program.Find(typeof(T).Name, index);
        }
    }
}
