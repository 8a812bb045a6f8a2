using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does, with a level folder of its own, and drives it with the host's
    /// commands (see README): the engine's state is static, so these tests never run in parallel.
    /// </summary>
    [Collection("Engine")]
    public abstract class GameTest : IDisposable
    {
        // Level characters, by type id, as the screen draws them.
        private const string TypeSymbols = "#.EP%O*Mb|0scox";

        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "GameTest-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Application.persistentDataPath = DataPath;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Engine.Errors.Clear();
            Engine.QuitRequested = false;
            Program.Start();
        }

        public void Dispose()
        {
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }

        protected static void Run(params string[] commands)
        {
            foreach (string command in commands) Program.Command(command);
        }

        /// <summary>
        /// The level as the screen draws it, top row first, without the row numbers.
        /// </summary>
        protected static string[] Screen()
        {
            return Program.Show().Split('\n').SkipWhile(l => l != "Level:").Skip(1).TakeWhile(l => l.StartsWith("  ") && l[3] != ' ')
                .Select(l => l.Substring(5)).ToArray();
        }

        /// <summary>
        /// A level from rows of the screen's characters (top row first): # Full, . Empty, E End,
        /// P Player, % Breakable, O Boulder, * Gem, M Enemy, b Button, | Door, 0 ZeroGravityBoulder,
        /// s Sign, c Checkpoint, o CompanionBoulder, x Exclusion.
        /// </summary>
        protected static Level MakeLevel(string name, params string[] rows)
        {
            Level level = new Level { name = name, Width = rows[0].Length, Height = rows.Length };
            level.TileDataArray = new TileDataType[level.Width * level.Height];
            for (int x = 0; x < level.Width; x++)
            {
                for (int y = 0; y < level.Height; y++)
                {
                    level.TileDataArray[x * level.Height + y] = new TileDataType((byte)TypeSymbols.IndexOf(rows[level.Height - 1 - y][x]));
                }
            }
            return level;
        }

        /// <summary>
        /// Saves the level as an editor level and plays it from the main menu's list.
        /// </summary>
        protected static void Play(Level level)
        {
            SaveManager.SaveLocal(level, "EditorLevels");
            Run("send MenuMaster Menu Edit", "send \"LevelListing: " + level.name + "\" Play");
        }
    }
}
