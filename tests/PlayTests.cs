/*
 * Builds small levels with MakeLevel, attaches tile data with Data, starts them with Play, then
 * presses keys and waits whole frames before comparing Screen rows or reading
 * GameMaster.master.tiles. Coordinates count x from the left and y from the bottom row, the same
 * column-major order MakeLevel uses, so the top screen row has the highest y. Steps gives each
 * move a fixed 15 frames, and bare waits let falls, enemy moves, deaths and restarts play out
 * before the next check. Asserted rows are traced from known starting layouts, so every frame
 * count is part of what is tested.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Play scene: levels made with MakeLevel, played from the menu and driven with keys.
    /// A step takes about 11 frames, so "key D" then "wait 15" is one finished step.
    /// </summary>
    public class PlayTests : GameTest
    {
        private static void Data(Level level, int x, int y, params CompactableDataEntry[] entries)
        {
            // Keeps the tile's type and replaces its data entries, using MakeLevel's x*Height+y
            // index. In a five-row level, (3,1) is the second row from the bottom, which is screen
            // row 3.
            level.TileDataArray[x * level.Height + y] = new TileDataType(level.TileDataArray[x * level.Height + y].Type, entries);
        }

        private static void Steps(string key, int count)
        {
            // One key press followed by 15 frames, so each move has finished before the next key.
            for (int i = 0; i < count; i++) Run("key " + key, "wait 15");
        }

        [Fact]
        public void PlayerWalksOneTileAStepDigsAndTheCameraFollows()
        {
            Play(MakeLevel("Walk",
                "#######",
                "#.....#",
                "#P.%..#",
                "#######"));

            Steps("D", 1);
            // The first step leaves the start tile, which then shows as s.
            Assert.Equal("#sP%..#", Screen()[2]);
            Steps("RightArrow", 1); // digs the Breakable
            Assert.Equal("#s.P..#", Screen()[2]);
            Steps("W", 1);
            Steps("RightArrow", 1);
            Steps("UpArrow", 1);
            // W and UpArrow each move the player up one row, from (3,1) to (4,2).
            Assert.Equal(new[] { "#######", "#...P.#", "#s....#", "#######" }, Screen().Take(4));
            Steps("A", 1);
            Steps("LeftArrow", 1);
            Steps("S", 1);
            Steps("DownArrow", 1);
            Assert.Equal(new[] { "#.....#", "#sP...#" }, Screen().Skip(1).Take(2));
            Run("wait 100");
            // After 100 frames the camera has settled on the player at x=2, y=1 (row "#sP...#",
            // second from the bottom of four), with z at -10.
            Assert.Contains("Camera: (2.00, 1.00, -10.00)", Program.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PlayerPushesABoulderSidewaysAndItFallsButAZeroGravityBoulderStaysWhereItIsPushed()
        {
            Play(MakeLevel("Push",
                "########",
                "#PO.0..#",
                "###....#",
                "########"));
            Run("wait 30");
            // After 30 frames nothing has fallen, even though the zero-gravity boulder at x=4
            // stands over an empty tile.
            Assert.Equal(new[] { "#PO.0..#", "###....#" }, Screen().Skip(1).Take(2));

            Steps("D", 1);
            Run("wait 20");
            // The pushed boulder moves to x=3 and drops into the gap at (3,1).
            Assert.Equal(new[] { "#sP.0..#", "###O...#" }, Screen().Skip(1).Take(2));
            Steps("D", 2);
            Run("wait 30");
            // The second D walks to x=3. The third pushes the zero-gravity boulder from x=4 to
            // x=5, where it stays over the empty (5,1).
            Assert.Equal(new[] { "#s..P0.#", "###O...#" }, Screen().Skip(1).Take(2));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABoulderCrushesThePlayerOrAnEnemyOnlyWhileFalling()
        {
            // Enemies facing right between walls never move.
            Level level = MakeLevel("Crush",
                "#########",
                "#O#O#O###",
                "#P#.#M###",
                "#.#M#####",
                "#########");
            // The enemy at (3,1), at the bottom of the middle boulder's empty shaft.
            Data(level, 3, 1, new CompactableDataEntry(0, (byte)1));
            // The enemy at (5,2), directly under the right boulder.
            Data(level, 5, 2, new CompactableDataEntry(0, (byte)1));
            Play(level);

            Run("wait 60");
            // The left boulder rests on the player, who lives. The middle one falls onto the enemy
            // at (3,1) and takes its place. The right one sits on the enemy that never moves, and
            // that enemy survives.
            Assert.Equal(new[] { "#O#.#O###", "#P#.#M###", "#.#O#####" }, Screen().Skip(1).Take(3));

            // Stepping down from under the boulder lets it fall after the player.
            Run("key S", "wait 15");
            // Fifteen frames after the move down, the player is gone and the boulder is one row
            // lower.
            Assert.Equal(new[] { "#.#.#O###", "#O#.#M###", "#.#O#####" }, Screen().Skip(1).Take(3));
            Assert.DoesNotContain("Player", Program.Show());
            // The level restarts 0.5 s after the death.
            Run("wait 80");
            // After the restart the middle boulder has already fallen onto its enemy again within
            // the 80 frames.
            Assert.Equal(new[] { "#O#.#O###", "#P#.#M###", "#.#O#####" }, Screen().Skip(1).Take(3));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABoulderOnAnotherTremblesThenRollsToAFreeSide()
        {
            Play(MakeLevel("Roll",
                "#################",
                "#.O.#.O##O##.O.##",
                "#.O.#.O.#O##.%.##",
                "#################"));
            // tiles is indexed [x][y] with the same coordinates as Data. Of the three upper
            // boulders, x=2 has both sides free, x=9 is walled in and x=13 stands on a Breakable.
            Boulder right = (Boulder)GameMaster.master.tiles[2][2].entity;
            Boulder walled = (Boulder)GameMaster.master.tiles[9][2].entity;
            Boulder onBreakable = (Boulder)GameMaster.master.tiles[13][2].entity;

            Run("wait 20");
            Assert.Equal("#.O.#.O##O##.O.##", Screen()[1]);
            Assert.True(right.Trembling);
            Assert.False(walled.Trembling);
            Assert.False(onBreakable.Trembling);

            Run("wait 60");
            // The x=2 boulder, with both sides free, rolls right to (3,1). The x=6 boulder,
            // blocked by the wall at (7,2), rolls left to (5,1). The walled boulder and the one on
            // the Breakable stay put.
            Assert.Equal(new[] { "#...#..##O##.O.##", "#.OO#OO.#O##.%.##" }, Screen().Skip(1).Take(2));
        }

        [Fact]
        public void GemsFallAreCollectedAndAreTintedByTier()
        {
            Level level = MakeLevel("Gems",
                "#######",
                "#*...*#",
                "#.....#",
                "#P*...#",
                "#######");
            // The gem at (1,3) gets tier 2 and the one at (5,3) tier 3, while (2,1) keeps the
            // default. That gives three tints in the legend.
            Data(level, 1, 3, new CompactableDataEntry(0, (byte)2));
            Data(level, 5, 3, new CompactableDataEntry(0, (byte)3));
            Play(level);
            string legend = Program.Show().Split('\n').First(l => l.StartsWith("Legend:"));
            Assert.Contains("* Gem, theme 0 tinted RGBA(255, 23, 77, 255)", legend);
            Assert.Contains("* Gem, theme 0 tinted RGBA(170, 84, 255, 255)", legend);
            Assert.Contains("* Gem, theme 0 tinted RGBA(255, 200, 23, 255)", legend);

            // The red gem falls onto the player, who takes it; the purple one lands on the floor.
            Run("wait 40");
            // After 40 frames the left top gem is gone, taken by the player below it. The right
            // one has landed at (5,1), and the gem at (2,1) has not moved.
            Assert.Equal(new[] { "#.....#", "#.....#", "#P*..*#" }, Screen().Skip(1).Take(3));
            Steps("D", 1);
            Assert.Equal("#sP..*#", Screen()[3]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnEnemyWalksTurnsBackWhenBlockedAndKillsThePlayer()
        {
            Level level = MakeLevel("Enemy",
                "#########",
                "#.M....P#",
                "#########");
            // With this entry, the enemy's first step is to the left, to x=1.
            Data(level, 2, 1, new CompactableDataEntry(0, (byte)3));
            Play(level);

            // An enemy takes 16 frames a step; it reaches the player after about 98 frames.
            Run("wait 20");
            Assert.Equal("#M.....P#", Screen()[1]);
            Run("wait 30");
            // Blocked by the wall at x=0, the enemy turns, and 30 frames later it has reached x=3.
            Assert.Equal("#..M...P#", Screen()[1]);
            Run("wait 64");
            // At 114 frames the enemy is at x=5 and the player, who started at x=7, is gone.
            Assert.Equal("#....M.s#", Screen()[1]);
            Assert.DoesNotContain("Player", Program.Show());
            Run("wait 26");
            // The level has restarted, and the enemy has already made its first step left again.
            Assert.Equal("#M.....P#", Screen()[1]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AButtonOpensANormallyClosedDoorAndClosesTheOtherAndAnOccupiedDoorStaysOpen()
        {
            Level level = MakeLevel("Doors",
                "########",
                "#Pb|.|.#",
                "########");
            // Both doors listen to signal 0. Entry 2 is true on the door at x=3 and false on the
            // door at x=5.
            Data(level, 3, 1, new CompactableDataEntry(0, (byte)0), new CompactableDataEntry(1, false), new CompactableDataEntry(2, true));
            Data(level, 5, 1, new CompactableDataEntry(0, (byte)0), new CompactableDataEntry(1, false), new CompactableDataEntry(2, false));
            Play(level);
            // The screen draws a closed door as | and an open one as '. Entry 2 true starts
            // closed, false starts open.
            Assert.Equal("#Pb|.'.#", Screen()[1]);

            Steps("D", 1);
            // Standing on the button flips both doors: x=3 opens and x=5 closes.
            Assert.Equal("#sP'.|.#", Screen()[1]);
            // Off the button the left door would close, but the player stands in it.
            Steps("D", 1);
            Assert.Equal("#sbP.'.#", Screen()[1]);
            // tiles[3][1] is the Door itself, and it reports Open while the player is inside it.
            Assert.True(((Door)GameMaster.master.tiles[3][1]).Open);
            Steps("D", 1);
            // Once the player leaves it, the x=3 door closes.
            Assert.Equal("#sb|P'.#", Screen()[1]);
            Steps("A", 1);
            // A does nothing, because the closed door at x=3 blocks the way back.
            Assert.Equal("#sb|P'.#", Screen()[1]);
            Steps("D", 2);
            // Through the reopened door at x=5 to x=6.
            Assert.Equal("#sb|.'P#", Screen()[1]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABoulderOnAButtonHoldsItsSignalForTheDoorsOfThatSignalOnly()
        {
            // The button and the lower door use signal 1, the upper door signal 0.
            Level level = MakeLevel("Signals",
                "#######",
                "#PO.b|#",
                "#####|#",
                "#######");
            // The button at (4,2) and the lower door at (5,1) use signal 1, and entry 2 makes the
            // lower door start closed.
            Data(level, 4, 2, new CompactableDataEntry(0, (byte)1));
            Data(level, 5, 1, new CompactableDataEntry(0, (byte)1), new CompactableDataEntry(1, false), new CompactableDataEntry(2, true));
            Play(level);

            Steps("D", 2);
            Run("wait 30");
            // The boulder, pushed from x=2 to x=4, stays on the button. The lower door opens, and
            // the upper door, which has no data, stays closed.
            Assert.Equal(new[] { "#s.PO|#", "#####'#" }, Screen().Skip(1).Take(2));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ExclusionLetsThroughOnlyPlayersAndCompanionBouldersOrOnlyTheOthers()
        {
            // Every x refuses players and companion boulders; those at (1,2), (5,2) and (11,1) let only them pass.
            Level level = MakeLevel("Exclusion",
                "################",
                "#O#O#o#o########",
                "#x#x#x#x########",
                "#.#.#.#.#P.x.x.#",
                "################");
            foreach (Vector2Int p in new[] { new Vector2Int(1, 2), new Vector2Int(5, 2), new Vector2Int(11, 1) })
            {
                // Entry 0 true on these three tiles; the screen draws them as X.
                Data(level, p.x, p.y, new CompactableDataEntry(0, true));
            }
            Play(level);

            Run("wait 40");
            // The O at x=1 is held by its X, while the O at x=3 passes its x down to (3,1). The o
            // at x=5 passes its X to (5,1), while the o at x=7 is held by its x.
            Assert.Equal(new[] { "#O#.#.#o########", "#X#x#X#x########", "#.#O#o#.#P.X.x.#" }, Screen().Skip(1).Take(3));
            Steps("D", 2);
            // Two steps from x=9 put the player on the X at x=11.
            Assert.Equal("#.#O#o#.#s.P.x.#", Screen()[3]);
            Steps("D", 2);
            // The next step reaches x=12, where the X shows again behind the player; the x at x=13
            // stops the second step.
            Assert.Equal("#.#O#o#.#s.XPx.#", Screen()[3]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ASignShowsItsTextWhileThePlayerStandsOnItAndAQuarterSecondAfter()
        {
            Level level = MakeLevel("Sign",
                "######",
                "#P.s.#",
                "######");
            Data(level, 3, 1, new CompactableDataEntry(0, "Mind the gap"));
            Play(level);
            // At the start the popup shows the controls hint before any sign is reached.
            Assert.Contains("PopupText: Use WASD/arrows to move. R Resets the stage!", Program.Show());

            Run("key D", "wait 20");
            // The first move clears the hint.
            Assert.DoesNotContain("PopupText:", Program.Show());
            Steps("D", 1);
            Assert.Contains("PopupText: Mind the gap", Program.Show());
            // The popup closes 13 frames after the player steps off.
            Run("key D", "wait 8");
            Assert.Contains("PopupText: Mind the gap", Program.Show());
            Run("wait 8");
            // Eight frames after stepping off, the text is still shown; after sixteen it is gone.
            Assert.DoesNotContain("PopupText:", Program.Show());
        }

        [Fact]
        public void ALevelWithLessDataThanTilesLoadsTheRestEmpty()
        {
            Level level = MakeLevel("Short", "###", "#P.", "###");
            // Shrinks the array to 7 of 9 entries. With index x*3+y, tiles (2,1) at index 7 and
            // (2,2) at index 8 are left without data.
            System.Array.Resize(ref level.TileDataArray, 7);
            // Loads the Play scene straight from StaticHolder.level instead of saving the level
            // first.
            StaticHolder.level = level;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Play");
            Run("wait 1");
            // (2,2) was Full and is now Empty. (2,1) was Empty anyway, and (2,0) at index 6 keeps
            // its data.
            Assert.Equal(new[] { "##.", "#P.", "###" }, Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DeathRestartsTheLevelOrBringsBackTheLastCheckpoint()
        {
            Play(MakeLevel("Checkpoint",
                "#######",
                "#P%c..#",
                "#######"));
            Steps("D", 1);
            Run("key R");
            // R kills the player, who has not yet reached a checkpoint.
            Assert.Equal("#s.c..#", Screen()[1]);
            Run("wait 30");
            // Thirty frames later the whole level restarts and the Breakable is back.
            Assert.Equal("#P%c..#", Screen()[1]);

            Steps("D", 3);
            // Passing the checkpoint at x=3 makes it show as C.
            Assert.Equal("#s.CP.#", Screen()[1]);
            Run("key R", "wait 20");
            Assert.Equal("#s.C..#", Screen()[1]);
            Run("wait 10");
            // Twenty frames after R the player is still gone. At thirty the player is back at the
            // checkpoint, and the Breakable stays dug.
            Assert.Equal("#s.P..#", Screen()[1]);
            Steps("D", 1);
            Assert.Equal("#s.CP.#", Screen()[1]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EnteringTheEndShowsTheWinMenuAndStopsTheGame()
        {
            Play(MakeLevel("End",
                "#####",
                "#..O#",
                "#...#",
                "#...#",
                "#PE.#",
                "#####"));
            Run("key D");
            // A single D onto the End at (2,1) shows the win menu at once.
            Assert.Contains("    WinMenu\n      WinText: Level complete!", Program.Show());
            Assert.DoesNotContain("PlayUI", Program.Show());

            // Moves under way finish; nothing starts a new one.
            Run("wait 20");
            string[] screen = Screen();
            // The boulder, which started falling at the start, finishes its move from (3,4) to
            // (3,3).
            Assert.Equal(new[] { "#...#", "#..O#", "#...#", "#sP.#" }, screen.Skip(1).Take(4));
            Run("wait 40", "key W 20", "key A 20");
            // Forty more frames and held keys change nothing: no new move starts.
            Assert.Equal(screen, Screen());
        }

        [Fact]
        public void PauseStopsTheGamePlayResumesRestartReloadsAndBackToMainMenuLeaves()
        {
            Play(MakeLevel("Pause",
                "#####",
                "#..O#",
                "#...#",
                "#...#",
                "#Pc.#",
                "#####"));
            Run("send GameMaster Menu Pause");
            Assert.Contains("    PauseMenu\n      PauseText: Paused", Program.Show());
            Assert.DoesNotContain("PlayUI", Program.Show());
            // The boulder finishes the step it had begun.
            Run("wait 20");
            // Under the pause the boulder finishes its move to (3,3) and then stays there.
            Assert.Equal(new[] { "#...#", "#..O#", "#...#", "#Pc.#" }, Screen().Skip(1).Take(4));
            Run("wait 40", "key D 20");
            Assert.Equal(new[] { "#...#", "#..O#", "#...#", "#Pc.#" }, Screen().Skip(1).Take(4));

            Run("send GameMaster Menu Play");
            Assert.DoesNotContain("PauseMenu", Program.Show());
            Run("wait 40");
            Steps("D", 1);
            // After Play the boulder falls to (3,1). One D then puts the player on the checkpoint
            // at x=2, so the c is hidden.
            Assert.Equal(new[] { "#...#", "#...#", "#...#", "#sPO#" }, Screen().Skip(1).Take(4));

            // The checkpoint is forgotten too: after Restart a death restarts the level.
            Run("send GameMaster Restart");
            // Restart restores the starting layout at once.
            Assert.Equal(new[] { "#..O#", "#...#", "#...#", "#Pc.#" }, Screen().Skip(1).Take(4));
            Run("key R", "wait 30");
            // R and 30 frames bring the player back to x=1, the start, and not to the checkpoint
            // touched before Restart.
            Assert.Equal("#Pc.#", Screen()[4]);

            Run("send GameMaster BackToMainMenu");
            Assert.StartsWith("Scene: Menu", Program.Show());
            Assert.Empty(Engine.Errors);
        }
    }
}
