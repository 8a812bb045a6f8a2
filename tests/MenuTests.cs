/*
 * Drives the main menu with MenuMaster and level-row commands against levels written by
 * SaveManager, then checks Program.Show's text tree for the panels, rows and buttons it holds.
 * Commands that hand off to an outside program run inside WithFakeProgram, which puts a logging
 * shell script ahead of any real one on PATH and returns what it received. Parts that depend on
 * the platform set Application.platform and rebuild the Menu scene with ReloadMenu. The base
 * constructor clears Engine.Errors, so the empty checks cover only the test that makes them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The fake programs are sh scripts made executable with File.SetUnixFileMode, which has no
    /// Windows support, so the class is marked as not for Windows.
    /// </summary>
    [System.Runtime.Versioning.UnsupportedOSPlatform("windows")]
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Runs the actions with a fake PROGRAM first on PATH that appends its argument to a file,
        /// and returns the file's lines once one came (none after 5 s).
        /// </summary>
        private string[] WithFakeProgram(string program, Action actions)
        {
            // Keeping bin under DataPath lets Dispose delete the script and its log along with the
            // test's level folder.
            string bin = Path.Combine(DataPath, "bin"), output = Path.Combine(bin, "called.txt");
            Directory.CreateDirectory(bin);
            // The script appends its first argument as one line, so each call adds exactly one
            // line with the argument as passed.
            File.WriteAllText(Path.Combine(bin, program), "#!/bin/sh\nprintf '%s\\n' \"$1\" >> \"" + output + "\"\n");
            // The user execute bit is needed for the shell to run the script when it is found on
            // PATH.
            File.SetUnixFileMode(Path.Combine(bin, program), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            string path = Environment.GetEnvironmentVariable("PATH");
            // The fake folder goes first, so it wins over a real program of the same name found
            // later on PATH.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                actions();
            }
            finally
            {
                // PATH is restored in finally, so a failing action cannot leave later tests with
                // the fake folder on PATH.
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // The program runs outside the game, so its file may appear only after the actions
            // return; this polls every 20 ms for up to 5 s.
            Stopwatch watch = Stopwatch.StartNew();
            while (!File.Exists(output) && watch.ElapsedMilliseconds < 5000) Thread.Sleep(20);
            Thread.Sleep(200); // lets a second, unwanted call land too
            // Returns an empty array when no call came, so a test expecting one line fails on the
            // count.
            return File.Exists(output) ? File.ReadAllLines(output) : new string[0];
        }

        private static void ReloadMenu(RuntimePlatform platform)
        {
            // The platform is set before the load, so the scene built next sees the new value;
            // "wait 2" then runs two frames before anyone reads Show.
            Application.platform = platform;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            Run("wait 2");
        }

        [Fact]
        public void MenuSwitchesPanelsAndListsEachFolder()
        {
            // "b" is saved before "a" but is listed after it, so the rows follow name order and
            // not save order.
            SaveManager.SaveLocal(MakeLevel("b", "#"), "EditorLevels");
            SaveManager.SaveLocal(MakeLevel("a", "#"), "EditorLevels");
            SaveManager.SaveLocal(MakeLevel("Tour", "#"), "Campaign");

            Run("send MenuMaster Menu Edit");
            string edit = Program.Show();
            Assert.DoesNotContain("BaseMenu", edit);
            Assert.DoesNotContain("CampaignMenu", edit);
            // This block has to appear unbroken: exactly these two rows under Top, then
            // VersionText, and no Campaign level.
            Assert.Contains("    EditMenu\n      EditLister\n        Content\n          Top\n"
                + "          LevelListing: a\n            Name: a\n          LevelListing: b\n            Name: b\n    VersionText", edit);

            Run("send MenuMaster Menu Campaign");
            string campaign = Program.Show();
            Assert.DoesNotContain("EditMenu", campaign);
            Assert.Contains("          Top\n          LevelListing: Tour\n            Name: Tour\n    VersionText", campaign);

            Run("send MenuMaster Menu Base");
            string menu = Program.Show();
            Assert.Contains("    BaseMenu\n      Edit levels\n", menu);
            Assert.DoesNotContain("CampaignMenu", menu);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ReopenedListShowsNewSavesOnceEach()
        {
            SaveManager.SaveLocal(MakeLevel("a", "#"), "EditorLevels");
            Run("send MenuMaster Menu Edit", "send MenuMaster Menu Base");
            SaveManager.SaveLocal(MakeLevel("c", "#"), "EditorLevels");
            // Opening Edit twice in a row checks that reopening does not add a second copy of each
            // row, while "c", saved while the list was closed, must now appear.
            Run("send MenuMaster Menu Edit", "send MenuMaster Menu Edit");

            string[] rows = Program.Show().Split('\n').Where(l => l.Contains("LevelListing:")).Select(l => l.Trim()).ToArray();
            Assert.Equal(new[] { "LevelListing: a", "LevelListing: c" }, rows);
        }

        [Fact]
        public void EditNewOpensEditorWithFullLevelOfTheme1()
        {
            Run("send MenuMaster EditNew");

            Assert.StartsWith("Scene: Editor", Program.Show());
            // A new level is 25 by 25 tiles, all Full.
            Assert.Equal(Enumerable.Repeat(new string('#', 25), 25), Screen());
            Assert.Contains("Legend: # Full, theme 1\n", Program.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RowPlaysOrEditsItsLevel()
        {
            // "other" is a second row, so Play and Edit have to load the level of the row they are
            // sent to.
            SaveManager.SaveLocal(MakeLevel("other", "E.P", "###"), "EditorLevels");
            SaveManager.SaveLocal(MakeLevel("mine", "P.E", "#.#", "###"), "EditorLevels");

            Run("send MenuMaster Menu Edit", "send \"LevelListing: mine\" Play");
            Assert.StartsWith("Scene: Play", Program.Show());
            Assert.Equal(new[] { "P.E", "#.#", "###" }, Screen());

            Run("send GameMaster BackToMainMenu", "send MenuMaster Menu Edit", "send \"LevelListing: mine\" Edit");
            Assert.StartsWith("Scene: Editor", Program.Show());
            Assert.Equal(new[] { "P.E", "#.#", "###" }, Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RowDeleteRemovesFileAndRow()
        {
            SaveManager.SaveLocal(MakeLevel("a", "#"), "EditorLevels");
            SaveManager.SaveLocal(MakeLevel("b", "#"), "EditorLevels");

            Run("send MenuMaster Menu Edit", "send \"LevelListing: a\" Delete");

            // SaveLocal keeps a level at levels/<folder>/<name>.dat under persistentDataPath,
            // which the base constructor points at DataPath.
            Assert.False(File.Exists(Path.Combine(DataPath, "levels", "EditorLevels", "a.dat")));
            string[] rows = Program.Show().Split('\n').Where(l => l.Contains("LevelListing:")).Select(l => l.Trim()).ToArray();
            Assert.Equal(new[] { "LevelListing: b" }, rows);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DeveloperSiteOpensBrowserExceptOnWebGL()
        {
            // WebGL first: its page redirect must start no browser, so only the Linux call is written.
            string[] calls = WithFakeProgram("xdg-open", () =>
            {
                Application.platform = RuntimePlatform.WebGLPlayer;
                Run("send MenuMaster OpenDeveloperSite");
                Application.platform = RuntimePlatform.LinuxPlayer;
                Run("send MenuMaster OpenDeveloperSite");
            });

            Assert.Equal(new[] { "https://developer.example:1025" }, calls);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LevelFolderOpensExplorerAtBackslashedLevelsPath()
        {
            string[] calls = WithFakeProgram("explorer.exe", () => Run("send MenuMaster OpenLevelFolder"));

            // Example: a DataPath of "/tmp/GameTest-1f" gives "\tmp\GameTest-1f\levels\". The
            // platform is still LinuxPlayer, and the command calls the program anyway.
            Assert.Equal(new[] { DataPath.Replace('/', '\\') + "\\levels\\" }, calls);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DownloadLevelsSavesEachEditorLevelInDownloads()
        {
            // A unique name, because the file lands in the user's real Downloads folder, beside
            // files the test must not touch.
            string name = "MenuTests-" + Guid.NewGuid().ToString("N");
            string downloads = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Downloads");
            // Remembered so cleanup removes Downloads only if this test created it and left it
            // empty.
            bool hadDownloads = Directory.Exists(downloads);
            SaveManager.SaveLocal(MakeLevel(name, "P.E", "###"), "EditorLevels");
            Application.platform = RuntimePlatform.WebGLPlayer;
            try
            {
                Run("send MenuMaster DownloadLevels");

                // The expected bytes come from loading the saved level and serializing it again,
                // so they match whatever format SaveManager writes.
                byte[] expected = SaveManager.LevelToByteArray(SaveManager.LoadLocal(name, "EditorLevels"));
                Assert.Equal(expected, File.ReadAllBytes(Path.Combine(downloads, name + ".dat")));
                Assert.Empty(Engine.Errors);
            }
            finally
            {
                File.Delete(Path.Combine(downloads, name + ".dat"));
                if (!hadDownloads && Directory.Exists(downloads) && !Directory.EnumerateFileSystemEntries(downloads).Any()) Directory.Delete(downloads);
            }
        }

        [Fact]
        public void QuitRequestsTheEnd()
        {
            Run("send MenuMaster Quit");

            // The base constructor sets QuitRequested to false, so this passes only if the command
            // sets it.
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void VersionTextShowsApplicationVersion()
        {
            // The version is set before the reload, and the text is read after the menu is
            // rebuilt.
            Application.version = "2.7b";
            ReloadMenu(RuntimePlatform.LinuxPlayer);

            Assert.Contains("    VersionText: Version: 2.7b\n", Program.Show());
        }

        [Fact]
        public void PlatformButtonsShowByPlatform()
        {
            // Each platform is paired with the optional buttons it must show, listed in the order
            // of optional below.
            foreach ((RuntimePlatform platform, string shown) in new[]
            {
                (RuntimePlatform.LinuxPlayer, "Quit"),
                (RuntimePlatform.OSXPlayer, "Quit"),
                (RuntimePlatform.WindowsPlayer, "Level folder Quit"),
                (RuntimePlatform.WindowsEditor, "Level folder Quit"),
                (RuntimePlatform.WebGLPlayer, "Download levels"),
            })
            {
                ReloadMenu(platform);
                string show = Program.Show();
                string[] optional = { "Level folder", "Download levels", "Quit" };
                // Buttons match only as whole lines at the menu's button indent. For
                // WindowsEditor, "Level folder" and "Quit" are found, which gives "Level folder
                // Quit".
                Assert.Equal(shown, string.Join(" ", optional.Where(b => show.Contains("      " + b + "\n"))));
                Assert.Contains("      Developer site\n", show);
            }
        }

        [Fact]
        public void SunEasterEggPlaysToWin()
        {
            Run("send EasterEggLevels Sun");
            Assert.StartsWith("Scene: Play", Program.Show());
            Assert.Equal(new[] { ".....", "P.*.E", "#####" }, Screen());

            // D is held for 60 frames. The player walks four tiles over the gem into the End, and
            // the start tile then shows as s.
            Run("key D 60");

            Assert.Equal(new[] { ".....", "s...P", "#####" }, Screen());
            Assert.Contains("    WinMenu\n      WinText: Level complete!\n", Program.Show());
            Assert.Empty(Engine.Errors);
        }
    }
}
