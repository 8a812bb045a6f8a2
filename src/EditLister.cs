/*
 * Builds the editor's attribute panel for one selected tile: a header row, then one input row per
 * attribute, the tile's own attributes first and then those of its entity. Each row's prefab is
 * chosen by the attribute's type. ApplyToTile, Copy and Paste move values between those rows, the
 * tile and its entity, and the editor clipboard. They split the rows into tile and entity parts
 * using TileAttributes, so list must run first to set that count and ReadyToApply.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditLister : Lister
{
    /// <summary>
    /// Stays false while list is rebuilding rows, so ApplyToTile does nothing on a half-built
    /// panel.
    /// </summary>
    public bool ReadyToApply = false;

    public Tile EditTile;
    /// <summary>
    /// The number of rows that belong to the tile itself; the rows after them belong to its entity.
    /// </summary>
    public int TileAttributes;

    public GameObject NoTilePrefab;
    public GameObject TileInfoPrefab;

    public GameObject StringPrefab;
    public GameObject IntegerPrefab;
    public GameObject DirectionPrefab;
    public GameObject BooleanPrefab;
    public override Listing[] list()
    {
        ReadyToApply = false;
        
        EditListingInfo[] tileInfoEntries;
        GameObject[] PrefabReferences;
        Listing[] Spawned;

        if (EditTile)
        {
            EditListingInfo[] TileData = EditTile.GetEditListingInfo();
            TileAttributes = TileData.Length;
            EditListingInfo[] EntityData = new EditListingInfo[0];
            if (EditTile.entity)
            {
                EntityData = EditTile.entity.GetEditListingInfo();
            }

            // Tile attributes come first and entity attributes follow; ApplyToTile and Copy rely
            // on this order when they split the rows back.
            tileInfoEntries = new EditListingInfo[TileData.Length + EntityData.Length];
            TileData.CopyTo(tileInfoEntries, 0);
            EntityData.CopyTo(tileInfoEntries, TileData.Length);

            // The extra slot at index 0 holds the header prefab, so attribute i uses slot i+1.
            PrefabReferences = new GameObject[tileInfoEntries.Length + 1];
            PrefabReferences[0] = TileInfoPrefab;
        }
        else 
        {
            tileInfoEntries = new EditListingInfo[0]; 
            // With no tile there are no attribute rows, only the placeholder row.
            PrefabReferences = new GameObject[]{ NoTilePrefab };
        }


        // Byte attributes share the integer row. Any other type, including NoTile and First, falls
        // back to the string row.
        for (int i = 0; i < tileInfoEntries.Length; i++)
        {
            if (tileInfoEntries[i].Type == EditListingInfo.EditListingType.String) PrefabReferences[i + 1] = StringPrefab;
            else if (tileInfoEntries[i].Type == EditListingInfo.EditListingType.Integer || tileInfoEntries[i].Type == EditListingInfo.EditListingType.Byte) PrefabReferences[i + 1] = IntegerPrefab;
            else if (tileInfoEntries[i].Type == EditListingInfo.EditListingType.Direction) PrefabReferences[i + 1] = DirectionPrefab;
            else if (tileInfoEntries[i].Type == EditListingInfo.EditListingType.Boolean) PrefabReferences[i + 1] = BooleanPrefab;
            else PrefabReferences[i + 1] = StringPrefab;
        }

        Spawned = list(PrefabReferences);

        if (EditTile)
        {
            ((EditListing)Spawned[0]).DisplayName = EditTile.name;
            Spawned[0].Set();
        }

        // Starting at 1 skips the header, so row i shows attribute i-1.
        for (int i = 1; i < Spawned.Length; i++)
        {
            EditListing Spawn = (EditListing)Spawned[i];
            Spawn.name = PrefabReferences[i].name + ": " + tileInfoEntries[i-1].DisplayName;
            // Passing false keeps the row's local transform values under the panel instead of its
            // world position.
            Spawn.transform.SetParent(ListingParent.transform,false);

            Spawn.lister = this;

            Spawn.DisplayName = tileInfoEntries[i - 1].DisplayName;
            Spawn.AttributeIndex = tileInfoEntries[i - 1].AttributeIndex;
            Spawn.Value = tileInfoEntries[i - 1].Value;
            Spawn.Restrictions = tileInfoEntries[i - 1].Restrictions;
            Spawn.Type = tileInfoEntries[i - 1].Type;

            Spawn.Set();
        }

        ReadyToApply = true;

        return Spawned;
    }

    public void ApplyToTile()
    {
        if (ReadyToApply)
        {
            // Child indices assume a placeholder child and the header row before the attribute
            // rows; reading the tile rows from i+2 and the entity rows from i+TileAttributes+2
            // depends on how ListingParent is laid out.
            if (ListingParent.childCount >= TileAttributes)
            {
                CompactableDataEntry[] TileInfo = new CompactableDataEntry[TileAttributes];
                // For example, 5 children and 2 tile attributes leave 5-2-2 = 1 entity entry.
                CompactableDataEntry[] EntityInfo = new CompactableDataEntry[ListingParent.childCount - 2 - TileAttributes];

                for (int i = 0; i < TileAttributes; i++)
                {
                    TileInfo[i] = ListingParent.GetChild(i + 2).GetComponent<EditListing>().ToDataEntry();
                }
                for (int i = 0; i < ListingParent.childCount - TileAttributes - 2; i++)
                {
                    EntityInfo[i] = ListingParent.GetChild(i + TileAttributes + 2).GetComponent<EditListing>().ToDataEntry();
                }

                EditTile.SetData(TileInfo);
                EditTile.UpdateSprite();
                // The entity entries are applied only if an entity stands on the tile; otherwise
                // they are dropped.
                if (EditTile.entity)
                {
                    EditTile.entity.SetData(EntityInfo);
                    EditTile.entity.UpdateSprite();
                }
            }
        }
    }
    
    /// <summary>
    /// Copies the current EditTiles info onto the editors clipboard
    /// </summary>
    public void Copy()
    {
        // Reads the same row layout as ApplyToTile: tile rows start at child 2, and entity rows
        // follow them.
        CompactableDataEntry[] TileInfo = new CompactableDataEntry[TileAttributes];
        CompactableDataEntry[] EntityInfo = new CompactableDataEntry[ListingParent.childCount - 2 - TileAttributes];

        for (int i = 0; i < TileAttributes; i++)
        {
            TileInfo[i] = ListingParent.GetChild(i + 2).GetComponent<EditListing>().ToDataEntry();
        }
        for (int i = 0; i < ListingParent.childCount - TileAttributes - 2; i++)
        {
            EntityInfo[i] = ListingParent.GetChild(i + TileAttributes + 2).GetComponent<EditListing>().ToDataEntry();
        }
        // Tile and entity entries are kept apart so that Paste can hand each set to its own
        // SetData.
        Editor.TileClipboard = TileInfo;
        Editor.TileEntityClipboard = EntityInfo;
        
        Debug.Log("TileClipboard: " + Editor.TileClipboard.Length + " entity: " + Editor.TileEntityClipboard.Length);
    }

    /// <summary>
    /// Pastes the data currently in the Editors clipboard onto the EditTile
    /// </summary>
    public void Paste()
    {
        EditTile.SetData(Editor.TileClipboard);
        EditTile.UpdateSprite();
        if (EditTile.entity)
        {
            EditTile.entity.SetData(Editor.TileEntityClipboard);
            EditTile.entity.UpdateSprite();
        }
        // Rebuilding the panel makes the rows show the pasted values, since they were filled from
        // the old ones.
        list();
    }
}
