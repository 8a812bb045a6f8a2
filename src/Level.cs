/*
 * Describes a level: name, theme index, size, a column-major tile array (entry x * Height + y) and
 * a pair of arrays for tiles lying under entities. It renders a text header of name/value pairs
 * and two byte encodings, one for the main tile array and one for the overwrites. Each encoding is
 * built in two passes: measure every tile's block, then copy the blocks into one buffer.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Level
{
    public string name = "New Level";
    public int ThemeInt;
    public int Width;
    public int Height;
    /// <summary>
    /// Written verbatim as the TileData entry of LevelData; nothing in Level derives it from
    /// TileDataArray.
    /// </summary>
    public string TileData = "2";

    public TileDataType[] TileDataArray = new TileDataType[0];
    /// <summary>
    /// Paired by index: TileOverwriteArray[i] is the tile under the entity at
    /// TileOverwritePositions[i].
    /// </summary>
    public Vector2Int[] TileOverwritePositions = new Vector2Int[0];
    public TileDataType[] TileOverwriteArray = new TileDataType[0];

    public override string ToString()
    {
        return LevelToString(this);
    }
    public DataEntry[] LevelData()
    {
        return LevelData(this);
    }

    /// <summary>
    /// Header entries come in a fixed order. SaveVersion comes from SaveManager, and GameVersion
    /// from the running application.
    /// </summary>
    public static DataEntry[] LevelData(Level level)
    {
        return new DataEntry[]{
            new DataEntry("SaveVersion",SaveManager.SaveVersion.ToString()),
            new DataEntry("GameVersion",Application.version),
            new DataEntry("Name",level.name),
            new DataEntry("Theme",level.ThemeInt.ToString()),
            new DataEntry("Size",level.Width.ToString() + "," + level.Height.ToString()),
            new DataEntry("TileData",level.TileData)
        };
    }
    public string LevelToString()
    {
        return LevelToString(this);
    }

    /// <summary>
    /// Joins entries as Name + LevelStringSplitter2 + Data, with LevelStringSplitter1 only between
    /// entries, so the six entries give five separators.
    /// </summary>
    public static string LevelToString(Level level)
    {
        string s = "";

        DataEntry[] data = LevelData(level);

        bool firstLoop = true;

        foreach (DataEntry d in data)
        {
            if (!firstLoop)
            {
                s += StaticHolder.LevelStringSplitter1;
            }
            else
            {
                firstLoop = false;
            }
            s += d.Name + StaticHolder.LevelStringSplitter2 + d.Data;
        }

        return s;
    }

    public byte[] TileDataAsByteArray()
    {
        return TileDataAsByteArray(this);
    }
    /// <summary>
    /// Each tile becomes its type byte, followed, when it has data, by 254, the entries' bytes and
    /// 255. One 255 ends the whole array. Example: type 3 without data, then type 5 with one 2-byte
    /// entry a b, give 3, 5, 254, a, b, 255, 255.
    /// </summary>
    public static byte[] TileDataAsByteArray(Level level)
    {
        byte[][] TileDataLine = new byte[level.TileDataArray.Length][];
        // Starts at 1 for the final 255. Each tile adds 1 for its type byte plus its data block.
        int TotalLength = 1;
        for (int i = 0; i < TileDataLine.Length; i++)
        {
            if (level.TileDataArray[i].DataEntries.Length != 0)
            {
                // The 2 reserves room for the 254 opener and the 255 closer around the entries.
                int length = 2;
                byte[][] ClippedDataLine = new byte[level.TileDataArray[i].DataEntries.Length][];
                for (int j = 0; j < ClippedDataLine.Length; j++)
                {
                    ClippedDataLine[j] = level.TileDataArray[i].DataEntries[j].ToByteArray();
                    length += ClippedDataLine[j].Length;
                }
                TileDataLine[i] = new byte[length];

                TileDataLine[i][0] = 254;
                int index = 1;
                for (int j = 0; j < ClippedDataLine.Length; j++)
                {
                    ClippedDataLine[j].CopyTo(TileDataLine[i], index);
                    index += ClippedDataLine[j].Length;
                }
                TileDataLine[i][TileDataLine[i].Length - 1] = 255;
                TotalLength += TileDataLine[i].Length + 1;
            }
            else
            {
                TileDataLine[i] = new byte[0];
                TotalLength += 1;
            }
        }

        int finalIndex = 0;
        byte[] finalByteArray = new byte[TotalLength];
        for (int i = 0; i < TileDataLine.Length; i++)
        {
            // Type byte first, block right after. An empty block adds nothing.
            finalByteArray[finalIndex] = level.TileDataArray[i].Type;
            TileDataLine[i].CopyTo(finalByteArray, finalIndex + 1);
            finalIndex += TileDataLine[i].Length + 1;
        }
        finalByteArray[finalIndex] = 255;

        return finalByteArray;
    }

    public byte[] TileOverwritesAsByteArray()
    {
        return TileOverwritesAsByteArray(this);
    }
    /// <summary>
    /// Same layout as TileDataAsByteArray, but every entry ends with its x and y as two 2-byte
    /// UInt16 values, after the 254 … 255 block when there is data. A dataless overwrite at (3, 7)
    /// takes 5 bytes: type, x, y. Coordinates are cast to ushort, matching the 65535 size cap in
    /// GameMaster.ChangeSize.
    /// </summary>
    public static byte[] TileOverwritesAsByteArray(Level level)
    {
        byte[][] TileDataLine = new byte[level.TileOverwriteArray.Length][];
        int TotalLength = 1;
        for (int i = 0; i < TileDataLine.Length; i++)
        {
            if (level.TileOverwriteArray[i].DataEntries.Length != 0)
            {
                int length = 2;
                byte[][] ClippedDataLine = new byte[level.TileOverwriteArray[i].DataEntries.Length][];
                for (int j = 0; j < ClippedDataLine.Length; j++)
                {
                    ClippedDataLine[j] = level.TileOverwriteArray[i].DataEntries[j].ToByteArray();
                    length += ClippedDataLine[j].Length;
                }
                // 4 extra bytes hold the position at the end.
                TileDataLine[i] = new byte[length + 4];

                TileDataLine[i][0] = 254;
                int index = 1;
                for (int j = 0; j < ClippedDataLine.Length; j++)
                {
                    ClippedDataLine[j].CopyTo(TileDataLine[i], index);
                    index += ClippedDataLine[j].Length;
                }

                // Length - 5 is the 255 closer, placed just before the 4 position bytes.
                TileDataLine[i][TileDataLine[i].Length - 5] = 255;

                ByteConverter.UInt16ToByteArray((ushort)level.TileOverwritePositions[i].x).CopyTo(TileDataLine[i], TileDataLine[i].Length - 4);
                ByteConverter.UInt16ToByteArray((ushort)level.TileOverwritePositions[i].y).CopyTo(TileDataLine[i], TileDataLine[i].Length - 2);

                TotalLength += TileDataLine[i].Length + 1;
            }
            else
            {
                TileDataLine[i] = new byte[4];
                ByteConverter.UInt16ToByteArray((ushort)level.TileOverwritePositions[i].x).CopyTo(TileDataLine[i],0);
                ByteConverter.UInt16ToByteArray((ushort)level.TileOverwritePositions[i].y).CopyTo(TileDataLine[i],2);
                // Counts the type byte plus 4 position bytes.
                TotalLength += 5;
            }
        }

        int finalIndex = 0;
        byte[] finalByteArray = new byte[TotalLength];
        for (int i = 0; i < TileDataLine.Length; i++)
        {
            finalByteArray[finalIndex] = level.TileOverwriteArray[i].Type;
            TileDataLine[i].CopyTo(finalByteArray, finalIndex + 1);
            finalIndex += TileDataLine[i].Length + 1;
        }
        finalByteArray[finalIndex] = 255;

        return finalByteArray;
    }
}

/// <summary>
/// A name/value string pair, from which LevelData builds the header.
/// </summary>
[Serializable]
public class DataEntry
{
    public string Name;
    public string Data;

    public DataEntry(string name, string data)
    {
        Name = name;
        Data = data;
    }
}
