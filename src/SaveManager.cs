/*
 * Stores levels as .dat files under persistentDataPath/levels/<folder> and converts a Level to and
 * from one byte layout. The layout is a length-prefixed text header of key=value entries, then the
 * tile data, then the tile overwrites. ByteArrayToLevel first parses Name, Theme and Size from the
 * header. It then reads Width*Height tiles through ReadTile, steps over the byte that ends them,
 * and reads overwrite tiles, each followed by its position, until a 255. ReadTile consumes a type
 * byte, plus an optional 254-opened, 255-closed run of entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves levels as files in persistentDataPath/levels/folder, and turns levels into bytes and back.
/// </summary>
public static class SaveManager
{
    public static int SaveVersion = 1;

    private static string FolderPath(string folder)
    {
        return Path.Combine(Application.persistentDataPath, "levels", folder);
    }

    private static string LevelPath(string name, string folder)
    {
        return Path.Combine(FolderPath(folder), name + ".dat");
    }

    public static void SaveLocal(Level level, string folder)
    {
        // CreateDirectory does nothing when the folder already exists, so the first save into a
        // new folder works and later saves overwrite the file of the same level name.
        Directory.CreateDirectory(FolderPath(folder));
        File.WriteAllBytes(LevelPath(level.name, folder), LevelToByteArray(level));
    }

    public static Level LoadLocal(string name, string folder)
    {
        return ByteArrayToLevel(File.ReadAllBytes(LevelPath(name, folder)));
    }

    /// <summary>
    /// The names of the levels in folder, sorted; none for a missing folder.
    /// </summary>
    public static string[] LocalLevelNames(string folder)
    {
        if (!Directory.Exists(FolderPath(folder))) return new string[0];

        string[] files = Directory.GetFiles(FolderPath(folder), "*.dat");
        string[] names = new string[files.Length];
        for (int i = 0; i < files.Length; i++)
        {
            names[i] = Path.GetFileNameWithoutExtension(files[i]);
        }
        // Ordinal sorting compares character codes and ignores culture, so "Zeta" lists before
        // "alpha".
        Array.Sort(names, StringComparer.Ordinal);
        return names;
    }

    public static void DeleteLocal(string name, string folder)
    {
        File.Delete(LevelPath(name, folder));
    }

    /// <summary>
    /// The level's text as a string, then its tile data, then its tile overwrites.
    /// </summary>
    public static byte[] LevelToByteArray(Level level)
    {
        byte[] header = ByteConverter.StringToByteArray(level.ToString());
        byte[] tiles = level.TileDataAsByteArray();
        byte[] overwrites = level.TileOverwritesAsByteArray();

        byte[] bytes = new byte[header.Length + tiles.Length + overwrites.Length];
        header.CopyTo(bytes, 0);
        tiles.CopyTo(bytes, header.Length);
        overwrites.CopyTo(bytes, header.Length + tiles.Length);
        return bytes;
    }

    public static Level ByteArrayToLevel(byte[] bytes)
    {
        Level level = new Level();

        int index;
        string header = ByteConverter.ByteArrayToString(bytes, out index);
        foreach (string entry in header.Split(StaticHolder.LevelStringSplitter1))
        {
            // Splitting into at most two parts keeps any later "=" inside the value. An entry
            // whose key is not Name, Theme or Size is ignored.
            string[] parts = entry.Split(StaticHolder.LevelStringSplitter2, 2);
            if (parts[0] == "Name") level.name = parts[1];
            else if (parts[0] == "Theme") level.ThemeInt = int.Parse(parts[1]);
            else if (parts[0] == "Size")
            {
                string[] size = parts[1].Split(',');
                level.Width = int.Parse(size[0]);
                level.Height = int.Parse(size[1]);
            }
        }

        // The tile count comes from the parsed Size: a 5 by 3 level reads 15 tiles in array order.
        level.TileDataArray = new TileDataType[level.Width * level.Height];
        for (int i = 0; i < level.TileDataArray.Length; i++)
        {
            level.TileDataArray[i] = ReadTile(bytes, ref index);
        }
        // The 255 that ends the tile data.
        index++;

        List<TileDataType> overwrites = new List<TileDataType>();
        List<Vector2Int> positions = new List<Vector2Int>();
        // A 255 where a type byte would stand ends the overwrites. Each overwrite is a tile and
        // then x and y as big-endian two-byte values, so the bytes 0,3,0,7 give position (3,7).
        while (bytes[index] != 255)
        {
            overwrites.Add(ReadTile(bytes, ref index));
            positions.Add(new Vector2Int(ByteConverter.ByteArrayToUInt16(bytes, index), ByteConverter.ByteArrayToUInt16(bytes, index + 2)));
            index += 4;
        }
        level.TileOverwriteArray = overwrites.ToArray();
        level.TileOverwritePositions = positions.ToArray();

        return level;
    }

    /// <summary>
    /// Reads a type byte and, where 254 follows, the entries up to the 255 after them.
    /// </summary>
    private static TileDataType ReadTile(byte[] bytes, ref int index)
    {
        byte type = bytes[index];
        index++;
        // Without a 254 after the type, the tile has no entries, and index already points at the
        // next tile's type byte.
        if (bytes[index] != 254) return new TileDataType(type);
        index++;

        List<CompactableDataEntry> entries = new List<CompactableDataEntry>();
        while (bytes[index] != 255)
        {
            // FromByteArray reads from the start of its array and reports how many bytes it used,
            // so the rest of the data is copied out each time and index advances by that count.
            byte[] rest = new byte[bytes.Length - index];
            Array.Copy(bytes, index, rest, 0, rest.Length);
            int taken;
            entries.Add(CompactableDataEntry.FromByteArray(rest, out taken));
            index += taken;
        }
        // Steps over the 255 that closes this tile's entries.
        index++;

        return new TileDataType(type, entries.ToArray());
    }
}
