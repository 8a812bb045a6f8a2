/*
 * Encodes one tagged value (byte, int, bool or string) as an index byte, a type-tag byte, then the
 * payload, and decodes it back. FromByteArray also reports how many bytes the entry used, so a
 * caller can step through entries packed back to back. Each constructor sets the tag and zeroes
 * the value fields that tag does not use.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public struct CompactableDataEntry
{
    /// <summary>
    /// The tag is written as the enum's underlying value (Byte=0, Int=1, Bool=2, String=3), so
    /// reordering the members changes the encoded bytes.
    /// </summary>
    public enum Type { Byte, Int, Bool, String};

    /// <summary>
    /// Only the value field matching type carries meaning.
    /// </summary>
    public byte Index;
    public Type type;
    public byte ValueByte;
    public int ValueInt;
    public bool ValueBool;
    public string ValueString;

    public byte[] ToByteArray()
    {
        // Byte and Bool entries take three bytes; for example, index 5 with value 9 gives {5, 0,
        // 9}.
        if (type == Type.Byte) return new byte[] { Index, (byte)Type.Byte, ValueByte };
        else if (type == Type.Int)
        {
            // Only the first four bytes of the converted int are kept, which makes a six-byte
            // entry.
            byte[] TempIntStorage = ByteConverter.IntToByteArray(ValueInt);
            return new byte[]
            {
                Index,
                (byte)Type.Int,
                TempIntStorage[0],
                TempIntStorage[1],
                TempIntStorage[2],
                TempIntStorage[3]
            };
        }
        else if (type == Type.Bool) return new byte[] { Index, (byte)Type.Bool, ByteConverter.BoolToByte(ValueBool) };
        else
        {
            // Any tag other than Byte, Int or Bool lands here and is encoded as a string.
            byte[] TempStringArray = ByteConverter.StringToByteArray(ValueString);
            byte[] returnArray = new byte[TempStringArray.Length + 2];
            returnArray[0] = Index;
            returnArray[1] = (byte)Type.String;

            TempStringArray.CopyTo(returnArray, 2);

            return returnArray;
        }
    }

    public static CompactableDataEntry FromByteArray(byte[] bytes)
    {
        int BytesTaken;
        return CompactableDataEntry.FromByteArray(bytes, out BytesTaken);
    }

    /// <summary>
    /// BytesTaken is the length of this one entry, so any bytes after it are left for the caller.
    /// </summary>
    public static CompactableDataEntry FromByteArray(byte[] bytes, out int BytesTaken)
    {
        CompactableDataEntry returnValue = new CompactableDataEntry();
        returnValue.Index = bytes[0];
        returnValue.type = (Type)bytes[1];
        if (returnValue.type == Type.Byte)
        {
            returnValue.ValueByte = bytes[2];
            BytesTaken = 3;
        }
        else if (returnValue.type == Type.Int)
        {
            returnValue.ValueInt = ByteConverter.ByteArrayToInt(new byte[] { bytes[2], bytes[3], bytes[4], bytes[5] });
            BytesTaken = 6;
        }
        else if (returnValue.type == Type.Bool)
        {
            // Any nonzero byte reads as true.
            returnValue.ValueBool = (bytes[2] > 0);
            BytesTaken = 3;
        }
        else
        {
            // Every byte after the header goes to the string converter, which reports how many
            // bytes it used.
            byte[] StringBytes = new byte[bytes.Length - 2];
            for (int i = 0; i < StringBytes.Length; i++)
            {
                StringBytes[i] = bytes[i + 2];
            }

            returnValue.ValueString = ByteConverter.ByteArrayToString(StringBytes, out BytesTaken);
            // Adds the two header bytes to the converter's count.
            BytesTaken = BytesTaken + 2;

        }

        
        return returnValue;
    }
    
    /// <summary>
    /// A struct constructor must assign every field, so the unused fields are zeroed and
    /// ValueString is set to "" rather than null.
    /// </summary>
    public CompactableDataEntry(byte index, byte ValueByte)
    {
        this.Index = index;
        this.type = Type.Byte;
        this.ValueByte = ValueByte;
        this.ValueInt = 0;
        this.ValueBool = false;
        this.ValueString = "";
    }

    public CompactableDataEntry(byte index, int ValueInt)
    {
        this.Index = index;
        this.type = Type.Int;
        this.ValueInt = ValueInt;
        this.ValueByte = 0;
        this.ValueBool = false;
        this.ValueString = "";
    }

    public CompactableDataEntry(byte index, bool ValueBool)
    {
        this.Index = index;
        this.type = Type.Bool;
        this.ValueBool = ValueBool;
        this.ValueInt = this.ValueByte = 0;
        this.ValueString = "";
    }

    public CompactableDataEntry(byte index, string ValueString)
    {
        this.Index = index;
        this.type = Type.String;
        this.ValueString = ValueString;
        this.ValueInt = this.ValueByte = 0;
        this.ValueBool = false;
    }
}
