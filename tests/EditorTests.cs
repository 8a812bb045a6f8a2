/*
 * Drives the level editor through scripted command strings and checks the outcome in the text
 * screen, the tile grid, saved levels and Engine.Errors. Row and At read that state: Row turns a y
 * coordinate into a screen line counted from the bottom, and At gives a tile, or else the entity
 * on it, as the asked type. Within a test, each Run goes on from the state the previous one left,
 * so later asserts see earlier edits, clicks and camera moves. Most tests end by asserting that no
 * message, coroutine or UI call threw.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EditorTests : GameTest
    {
        /// <summary>
        /// Screen lists rows top first, so y counts back from the last entry: with 3 rows, Row(0)
        /// is rows[2] and Row(2) is rows[0].
        /// </summary>
        private static string Row(int y)
        {
            string[] rows = Screen();
            return rows[rows.Length - 1 - y];
        }

        /// <summary>
        /// When the tile itself is not a T, the entity standing on it is tried, so At&lt;Gem&gt; on
        /// a checkpoint holding a gem gives the gem.
        /// </summary>
        private static T At<T>(int x, int y) where T : class
        {
            Tile tile = GameMaster.master.GetTile(new Vector2Int(x, y));
            return tile as T ?? tile.entity as T;
        }

        /// <summary>
        /// GameObject.Find skips inactive objects, so this needs the camera point active in the
        /// scene.
        /// </summary>
        private static Vector3 CamPoint()
        {
            return GameObject.Find("EditorCamPoint").transform.position;
        }

        [Fact]
        public void PlaceModePaintsThePickedTileAndRightClickPaintsEmpty()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: Boulder\" SetEdit", "click 1 1", "click 2 1",
                "send \"TileListing: Player\" SetEdit", "click 3 1", "click 2 1 right");

            // Column 0 and row 0 are walls; the right click at (2, 1) painted Empty over the
            // boulder, leaving '.'.
            Assert.Equal("#O.P#", Row(1).Substring(0, 5));
            // Placing the player puts a Sign tile under it.
            Assert.Equal("Sign", At<Tile>(3, 1).Type);
            Assert.Equal("Player", At<Tile>(3, 1).entity.Type);
            Assert.Null(At<Tile>(2, 1).entity);
            Assert.Equal(new string('#', 25), Row(0));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void KeysMoveTheCameraPointATileAStepInsideTheLevel()
        {
            // A step takes 7 frames; one started goes on after the key is let go.
            Run("send MenuMaster EditNew", "key D 11", "wait 20");
            // Eleven frames of D start steps at frames 0 and 7, and the second finishes during the
            // wait, so the point moves 2 tiles.
            Assert.Equal(new Vector3(2, 0, 0), CamPoint());

            Run("key A 100", "key S 100");
            // Both axes would pass below 0 in 100 frames, but the point stops at the level's
            // lower-left tile.
            Assert.Equal(new Vector3(0, 0, 0), CamPoint());

            Run("key W+RightArrow 400", "wait 200");
            // 400 frames carry both axes to the last tile, 24, of a 25-tile level; the camera sits
            // at that point with z -10.
            Assert.Equal(new Vector3(24, 24, 0), CamPoint());
            Assert.Contains("Camera: (24.00, 24.00, -10.00)", Program.Show());
        }

        [Fact]
        public void EditModeListsAttributesAndAppliesChangedValues()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: Door\" SetEdit", "click 1 1",
                "send \"TileListing: Player\" SetEdit", "click 2 1", "send \"TileListing: Enemy\" SetEdit", "click 3 1",
                "send \"TileListing: Gem\" SetEdit", "click 4 1", "send Editor SetMode Edit", "click 1 1");
            string shown = Program.Show();
            Assert.Contains("IntegerListing: Signal [0]", shown);
            Assert.Contains("BooleanListing: Horizontal [ ]", shown);
            Assert.Contains("BooleanListing: Normally closed [x]", shown);

            // The toggle is flipped first and SetValueFromToggle then carries it to the door; text
            // rows likewise go through type and then SetValueFromInputField.
            Run("send \"IntegerListing: Signal\" SetValue 12", "toggle \"BooleanListing: Horizontal\"",
                "send \"BooleanListing: Horizontal\" SetValueFromToggle",
                "click 2 1", "type \"StringListing: Text\" \"Dig down\"", "send \"StringListing: Text\" SetValueFromInputField",
                "click 3 1", "send \"DirectionListing: Direction\" SetValue 2",
                "click 4 1", "send \"IntegerListing: Value\" SetValue 3");

            Assert.Equal(12, At<Door>(1, 1).Signal);
            Assert.True(At<Door>(1, 1).Horizontal);
            // A horizontal door is drawn as '-' at (1, 1).
            Assert.Equal("-", Row(1).Substring(1, 1));
            Assert.Equal("Dig down", At<Sign>(2, 1).Text);
            Assert.Equal(2, At<Enemy>(3, 1).Direction);
            // The gem's Value row writes its PointTier.
            Assert.Equal(3, At<Gem>(4, 1).PointTier);
            Assert.Contains("IntegerListing: Value [3]", Program.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AttributesAreCopiedAndPastedWithKeysAndRows()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: Door\" SetEdit", "click 1 1", "click 2 1", "click 3 1",
                "send \"TileListing: Gem\" SetEdit", "click 5 1", "click 6 1", "send Editor SetMode Edit",
                "click 1 1", "send \"IntegerListing: Signal\" SetValue 7", "key C", "click 2 1", "key V",
                "click 5 1", "send \"IntegerListing: Value\" SetValue 2", "key C", "click 6 1", "key V");
            // Key C copies the selected tile's attributes and key V pastes them onto the tile
            // selected next.
            Assert.Equal(7, At<Door>(2, 1).Signal);
            Assert.Equal(2, At<Gem>(6, 1).PointTier);
            Assert.Contains("IntegerListing: Value [2]", Program.Show());

            Run("click 1 1", "send \"IntegerListing: Signal\" SetValue 9", "send \"IntegerListing: Signal\" Copy",
                "click 3 1", "send \"IntegerListing: Signal\" Paste");
            // The row's own Copy and Paste move the signal too, while door (2, 1), pasted earlier,
            // keeps 7.
            Assert.Equal(9, At<Door>(3, 1).Signal);
            Assert.Equal(7, At<Door>(2, 1).Signal);
            Assert.Contains("IntegerListing: Signal [9]", Program.Show());

            // A sign's text is no attribute of the player on it, nor of a gem it is pasted on.
            Run("send Editor SetMode Place", "send \"TileListing: Player\" SetEdit", "click 8 1", "send Editor SetMode Edit",
                "click 5 1", "send \"IntegerListing: Value\" SetValue 3", "click 8 1", "key C", "click 5 1", "key V");
            Assert.Equal(3, At<Gem>(5, 1).PointTier);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TestPlaysTheLayoutAndStopTestGoesBackToIt()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: Empty\" SetEdit", "click 1 1", "click 2 1", "click 3 1",
                "send \"TileListing: Boulder\" SetEdit", "click 3 2", "send \"TileListing: Player\" SetEdit", "click 1 1",
                "send Editor Test", "key D 22", "wait 30");
            // The boulder fell into the corridor and the player walked up to it.
            Assert.Equal("#sPO#", Row(1).Substring(0, 5));
            // The boulder left (3, 2), which is now floor.
            Assert.Equal("###.#", Row(2).Substring(0, 5));

            Run("send Editor StopTest", "click 2 2");
            // StopTest restored the layout: the player is back at (1, 1) and the boulder at (3,
            // 2); the click then painted the still-picked Player at (2, 2).
            Assert.Equal("#P..#", Row(1).Substring(0, 5));
            Assert.Equal("##PO#", Row(2).Substring(0, 5));
            Assert.False(GameMaster.master.DoGameLogic);
            Assert.Contains("EditMenu", Program.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SaveAndSaveAsStoreTheLevelUnderItsName()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: End\" SetEdit", "click 1 1", "send Editor Save");
            // A new level saves under the name New Level.
            Assert.Equal(new[] { "New Level" }, SaveManager.LocalLevelNames("EditorLevels"));

            Run("send Editor SaveAsMenu");
            string shown = Program.Show();
            Assert.Contains("SaveNameField [New Level]", shown);
            Assert.Contains("LevelListing: New Level", shown);

            Run("type SaveNameField Other", "send \"LevelListing: New Level\" SaveAs");
            // Sending SaveAs from a level's listing put that listing's name into the field over
            // the typed Other.
            Assert.Contains("SaveNameField [New Level]", Program.Show());

            Run("type SaveNameField", "send Editor SaveAs");
            // An empty name keeps the save menu open, and no level is added.
            Assert.Contains("SaveMenu", Program.Show());
            Assert.Equal(new[] { "New Level" }, SaveManager.LocalLevelNames("EditorLevels"));

            Run("type SaveNameField \"My level\"", "send Editor SaveAs");
            Assert.DoesNotContain("SaveMenu", Program.Show());
            Run("click 2 1", "send Editor Save");
            // SaveAs made My level the current name, so this Save wrote to it and New Level kept
            // its older layout.
            Assert.Equal(new[] { "My level", "New Level" }, SaveManager.LocalLevelNames("EditorLevels"));
            // Index x * Height + y: (2, 1) is 51.
            Assert.Equal(2, SaveManager.LoadLocal("My level", "EditorLevels").TileDataArray[51].Type);
            // New Level was saved before the End tile went to (2, 1), so its entry there differs.
            Assert.Equal(0, SaveManager.LoadLocal("New Level", "EditorLevels").TileDataArray[51].Type);
        }

        [Fact]
        public void ASavedLevelOpensAgainWithItsTilesAndData()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: Door\" SetEdit", "click 1 1", "send \"TileListing: Player\" SetEdit",
                "click 2 1", "send \"TileListing: Gem\" SetEdit", "click 3 1", "send Editor SetMode Edit",
                "click 1 1", "send \"IntegerListing: Signal\" SetValue 42",
                "click 2 1", "type \"StringListing: Text\" \"Hi there\"", "send \"StringListing: Text\" SetValueFromInputField",
                "send Editor SaveAsMenu", "type SaveNameField Round", "send Editor SaveAs");
            string[] before = Screen();

            Run("send Editor BackToMainMenu", "send MenuMaster Menu Edit", "send \"LevelListing: Round\" Edit");
            Assert.Contains("Scene: Editor", Program.Show());
            Assert.Equal(before, Screen());
            Assert.Equal(42, At<Door>(1, 1).Signal);
            Assert.Equal("Hi there", At<Sign>(2, 1).Text);
            Assert.Equal("Player", At<Tile>(2, 1).entity.Type);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ThemeAndSizeChangesRedrawAndKeepTilesInPlace()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: Boulder\" SetEdit", "click 1 1", "send \"TileListing: Empty\" SetEdit",
                "click 23 1", "send Editor Menu LevelSettings", "send GameMaster ChangeTheme 0");
            string shown = Program.Show();
            // Theme 0 redraws the tiles, and no tile is left showing theme 1.
            Assert.Contains("Boulder, theme 0", shown);
            Assert.DoesNotContain("theme 1", shown);

            Run("send GameMaster ChangeSizeLeft 2", "send GameMaster ChangeSizeTop 1", "send GameMaster ChangeSizeBottom -1");
            // Top +1 and Bottom -1 leave the height at 25.
            Assert.Equal(25, Screen().Length);
            // Bottom -1 dropped the old row 0 and Left +2 shifted columns by two, so the boulder
            // from (1, 1) is now at (3, 0).
            Assert.Equal("###O####", Row(0).Substring(0, 8));
            // The Empty tile from (23, 1) is now at (25, 0), next to the right wall at 26 of a
            // 27-wide level.
            Assert.Equal("#.#", Row(0).Substring(24));

            Run("send Editor GetCamMax", "send Editor Menu Edit", "key D 300");
            Assert.Equal(26, CamPoint().x);
            Run("send GameMaster ChangeSizeRight -1", "send Editor GetCamMax");
            Assert.Equal("#.", Row(0).Substring(24));
            // Right -1 cut the width to 26, so GetCamMax brings the point back to 25.
            Assert.Equal(25, CamPoint().x);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ResizingKeepsEveryEntityOnItsOwnTile()
        {
            Level level = MakeLevel("Mended", "#####", "#P.*#", "#####");
            level.TileOverwriteArray = new[] { new TileDataType(12) };
            level.TileOverwritePositions = new[] { new Vector2Int(3, 1) };
            SaveManager.SaveLocal(level, "EditorLevels");
            Run("send MenuMaster Menu Edit", "send \"LevelListing: Mended\" Edit", "send Editor SetMode Edit", "click 1 1",
                "type \"StringListing: Text\" Welcome", "send \"StringListing: Text\" SetValueFromInputField",
                "send Editor Menu LevelSettings", "send GameMaster ChangeSizeLeft 2", "send GameMaster ChangeSizeBottom 1",
                "send GameMaster ChangeSizeRight -1");

            // Left +2 and Bottom +1 move everything by (2, 1), and Right -1 drops the old right
            // wall: the player from (1, 1) is at (3, 2) and the tile from (3, 1) at (5, 2).
            Assert.Equal(new[] { "######", "###P.*", "######", "######" }, Screen());
            Assert.Equal("Welcome", At<Sign>(3, 2).Text);
            Assert.Equal("Player", At<Sign>(3, 2).entity.Type);
            Assert.Equal("Gem", At<Checkpoint>(5, 2).entity.Type);
            Assert.Same(At<Checkpoint>(5, 2), At<Gem>(5, 2).tile);
            Assert.Same(At<Sign>(3, 2), At<Player>(3, 2).tile);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ListersLayOutRowsInTheirColumns()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: Door\" SetEdit", "click 1 1");
            Lister place = GameObject.Find("PlaceLister").GetComponent<Lister>();
            place.Columns = 7;
            // Columns is set before SetMode Place, so the layout that follows uses 7.
            Run("send Editor SetMode Place");
            // 15 rows in 7 columns take 3 rows of 40 + 25.
            Assert.Equal(25 + 3 * 65, place.ListingParent.sizeDelta.y);

            GameObject.Find("EditLister").GetComponent<Lister>().Columns = 2;
            Run("send Editor SetMode Edit", "click 1 1");
            Assert.Equal(GameObject.Find("TileInfo: 0").GetComponent<RectTransform>().anchoredPosition.y,
                GameObject.Find("IntegerListing: Signal").GetComponent<RectTransform>().anchoredPosition.y);
            Assert.Equal(-25 - 20 - 65, GameObject.Find("BooleanListing: Normally closed").GetComponent<RectTransform>().anchoredPosition.y);
        }

        [Fact]
        public void EditorMenusShowOnlyTheirPanelAndBackToMainMenuLeaves()
        {
            string[] panels = { "File", "Edit", "Save", "LevelSettings" };
            Run("send MenuMaster EditNew");
            foreach (string panel in panels)
            {
                Run("send Editor Menu " + panel);
                string shown = Program.Show();
                foreach (string other in panels)
                {
                    // Comparing with the bool checks both ways: the open panel is shown and each
                    // other panel is not.
                    Assert.Equal(other == panel, shown.Contains("    " + other + "Menu\n"));
                }
            }
            Run("send Editor BackToMainMenu");
            Assert.Contains("Scene: Menu", Program.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EditRowsKeepValuesWithinTheirRestrictions()
        {
            Run("send MenuMaster EditNew", "send \"TileListing: Door\" SetEdit", "click 1 1", "send \"TileListing: Gem\" SetEdit",
                "click 2 1", "send \"TileListing: Sign\" SetEdit", "click 3 1", "send \"TileListing: Enemy\" SetEdit",
                "click 4 1", "send Editor SetMode Edit", "click 1 1", "send \"IntegerListing: Signal\" SetValue 150");
            // 150 is held at the row's maximum, 99.
            Assert.Equal(99, At<Door>(1, 1).Signal);
            Assert.Contains("IntegerListing: Signal [99]", Program.Show());

            Run("type \"IntegerListing: Signal\" 4x2", "send \"IntegerListing: Signal\" SetValueFromInputField");
            // Only the digits of 4x2 are kept, giving 42.
            Assert.Equal(42, At<Door>(1, 1).Signal);

            Run("click 2 1", "send \"IntegerListing: Value\" SetValue 0");
            // 0 is raised to the Value row's minimum, 1.
            Assert.Contains("IntegerListing: Value [1]", Program.Show());
            Run("click 4 1", "send \"DirectionListing: Direction\" SetValue 7");
            // A direction of 7 is held to 3.
            Assert.Equal(3, At<Enemy>(4, 1).Direction);

            // No string row has restrictions: give the sign's row some.
            Run("click 3 1");
            GameObject.Find("StringListing: Text").GetComponent<EditListing>().Restrictions = "ab ";
            Run("type \"StringListing: Text\" \"a cab!b\"", "send \"StringListing: Text\" SetValueFromInputField");
            // Only a, b and space pass the restrictions, so c and ! drop out of a cab!b.
            Assert.Equal("a abb", At<Sign>(3, 1).Text);
            Assert.Contains("StringListing: Text [a abb]", Program.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SaveNameFieldKeepsOnlyLettersDigitsAndPunctuation()
        {
            Run("send MenuMaster EditNew", "send Editor SaveAsMenu", "type SaveNameField \"a#b/c!\"");
            Assert.Contains("SaveNameField [abc!]", Program.Show());

            Run("type SaveNameField \"Ünï's 2, v.1-a_b<>?*\"");
            // Accented letters, digits, spaces and ' , . - _ stay; < > ? * are dropped.
            Assert.Contains("SaveNameField [Ünï's 2, v.1-a_b]", Program.Show());
        }
    }
}
