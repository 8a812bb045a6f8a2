/*
 * Pairs a tile type byte with its data entries; the one-argument constructor gives an empty array
 * instead of null.
 */
using UnityEngine;
using System;


public struct TileDataType
{
    public byte Type;
    public CompactableDataEntry[] DataEntries;

    public TileDataType(byte type)
    {
        this.Type = type;
        this.DataEntries = new CompactableDataEntry[0];
    }

    public TileDataType(byte type, CompactableDataEntry[] compactableData)
    {
        this.Type = type;
        this.DataEntries = compactableData;
    }
}
