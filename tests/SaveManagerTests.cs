/*
 * Tests that levels survive a save and load through SaveManager, both on disk and in memory, and
 * that single entries and numbers keep their byte layout. Each test instance makes its own
 * temporary folder, points Application.persistentDataPath at it and deletes it on Dispose. The
 * disk tests then expect files at levels/<folder>/<name>.dat under that folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs tests in one collection one at a time, which matters because every test instance
    /// overwrites the static Application.persistentDataPath.
    /// </summary>
    [Collection("Engine")]
    public class SaveManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh, empty folder.
        /// </summary>
        private readonly string dataPath;

        public SaveManagerTests()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "SaveManagerTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
        }

        public void Dispose()
        {
            // The recursive delete also removes the levels subfolders that SaveManager writes.
            Directory.Delete(dataPath, true);
        }

        /// <summary>
        /// A tile as text: its type, then each entry's index, type and the value of that type.
        /// </summary>
        private static string Text(TileDataType tile)
        {
            // Only the value field that matches the entry's type is printed, so unused value
            // fields cannot make equal tiles compare unequal.
            return tile.Type + "[" + string.Join(", ", tile.DataEntries.Select(e => e.Index + " " + e.type + " " +
                (e.type == CompactableDataEntry.Type.Byte ? e.ValueByte.ToString()
                : e.type == CompactableDataEntry.Type.Int ? e.ValueInt.ToString()
                : e.type == CompactableDataEntry.Type.Bool ? e.ValueBool.ToString()
                : "'" + e.ValueString + "'"))) + "]";
        }

        [Fact]
        public void SavedLevelLoadsBackEqual()
        {
            // Column-major, Height 2: (0,0) Door, (0,1) Sign, (1,0) Enemy, (1,1) Gem, (2,0) Player, (2,1) Full.
            Level level = new Level { name = "Trial", ThemeInt = 1, Width = 3, Height = 2 };
            // There are six tiles, which is Width 3 times Height 2.
            level.TileDataArray = new TileDataType[]
            {
                new TileDataType(9, new[] { new CompactableDataEntry(0, (byte)4), new CompactableDataEntry(1, true), new CompactableDataEntry(2, false) }),
                new TileDataType(11, new[] { new CompactableDataEntry(0, "Welcome, wanderer — go right") }),
                new TileDataType(7, new[] { new CompactableDataEntry(0, (byte)2) }),
                new TileDataType(6, new[] { new CompactableDataEntry(0, (byte)3) }),
                new TileDataType(3),
                new TileDataType(0),
            };
            level.TileOverwriteArray = new TileDataType[]
            {
                new TileDataType(12, new[] { new CompactableDataEntry(0, true) }),
                new TileDataType(11, new[] { new CompactableDataEntry(0, "You start here") }),
            };
            // The two positions are listed in the same order as the two overwrite tiles.
            level.TileOverwritePositions = new[] { new Vector2Int(1, 1), new Vector2Int(2, 0) };

            SaveManager.SaveLocal(level, "EditorLevels");
            Assert.True(File.Exists(Path.Combine(dataPath, "levels", "EditorLevels", "Trial.dat")));
            Level loaded = SaveManager.LoadLocal("Trial", "EditorLevels");

            Assert.Equal("Trial", loaded.name);
            Assert.Equal(1, loaded.ThemeInt);
            Assert.Equal(3, loaded.Width);
            Assert.Equal(2, loaded.Height);
            Assert.Equal(level.TileDataArray.Select(Text), loaded.TileDataArray.Select(Text));
            Assert.Equal(level.TileOverwriteArray.Select(Text), loaded.TileOverwriteArray.Select(Text));
            Assert.Equal(level.TileOverwritePositions, loaded.TileOverwritePositions);
        }

        [Fact]
        public void NamesAreListedSortedAndDeletedLevelsAreGone()
        {
            foreach (string name in new[] { "b", "C", "a" })
            {
                SaveManager.SaveLocal(new Level { name = name }, "EditorLevels");
            }
            // The expected order is ordinal, so uppercase 'C' (0x43) sorts before 'a' (0x61).
            Assert.Equal(new[] { "C", "a", "b" }, SaveManager.LocalLevelNames("EditorLevels"));

            SaveManager.DeleteLocal("a", "EditorLevels");
            Assert.Equal(new[] { "C", "b" }, SaveManager.LocalLevelNames("EditorLevels"));
            Assert.False(File.Exists(Path.Combine(dataPath, "levels", "EditorLevels", "a.dat")));

            // A folder that was never written gives an empty list instead of an exception.
            Assert.Empty(SaveManager.LocalLevelNames("NoSuchFolder"));
        }

        [Fact]
        public void StringEntryFollowedByMoreEntriesComesBackWhole()
        {
            byte[] text = new CompactableDataEntry(5, "ünïcode text").ToByteArray();
            byte[] more = new CompactableDataEntry(6, (byte)9).ToByteArray();
            byte[] bytes = text.Concat(more).ToArray();

            int taken;
            CompactableDataEntry first = CompactableDataEntry.FromByteArray(bytes, out taken);
            Assert.Equal("ünïcode text", first.ValueString);
            Assert.Equal(text.Length, taken);
            // The 12 characters take 14 bytes in UTF-8, because ü and ï use two bytes each. The
            // byte entry below takes 3 bytes, so the same 2 leading bytes appear there too. That
            // leaves 4 bytes in between for the string entry.
            Assert.Equal(2 + 4 + 14, taken);

            // The count from the first read is used to skip exactly past the string entry before
            // reading the next one.
            CompactableDataEntry second = CompactableDataEntry.FromByteArray(bytes.Skip(taken).ToArray(), out taken);
            Assert.Equal(6, second.Index);
            Assert.Equal(9, second.ValueByte);
            Assert.Equal(3, taken);
        }

        [Fact]
        public void NumbersAreWrittenMostSignificantByteFirstAndNegativeIntsRoundTrip()
        {
            // Most significant byte first: 0x1234 is written as 0x12 and then 0x34.
            Assert.Equal(new byte[] { 0x12, 0x34 }, ByteConverter.UInt16ToByteArray(0x1234));
            // Offset 1 skips the leading zero, so the two bytes read are 0x12 and 0x34.
            Assert.Equal(0x1234, ByteConverter.ByteArrayToUInt16(new byte[] { 0, 0x12, 0x34 }, 1));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, ByteConverter.IntToByteArray(0x01020304));

            // A negative value checks that the sign survives the four-byte encoding.
            CompactableDataEntry entry = CompactableDataEntry.FromByteArray(new CompactableDataEntry(1, -123456).ToByteArray());
            Assert.Equal(CompactableDataEntry.Type.Int, entry.type);
            Assert.Equal(-123456, entry.ValueInt);
        }

        [Fact]
        public void TileWithOneEntryOfEachTypeRoundTrips()
        {
            Level level = new Level { name = "Each", Width = 1, Height = 1 };
            level.TileDataArray = new[]
            {
                new TileDataType(9, new[]
                {
                    new CompactableDataEntry(0, (byte)200),
                    new CompactableDataEntry(1, int.MinValue),
                    new CompactableDataEntry(2, true),
                    new CompactableDataEntry(3, "last"),
                }),
            };

            // This round-trips through bytes only, without touching the temporary folder.
            Level loaded = SaveManager.ByteArrayToLevel(SaveManager.LevelToByteArray(level));

            Assert.Equal(level.TileDataArray.Select(Text), loaded.TileDataArray.Select(Text));
            // A level with no overwrites loads back with an empty array, not null.
            Assert.Empty(loaded.TileOverwriteArray);
        }
    }
}
