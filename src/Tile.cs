/*
 * The base grid cell. It holds its coordinates and at most one entity, and its virtual methods are
 * hooks for passability, sprite, logic ticks, an entity's arrival, and saved or edited data. A
 * plain tile is "Empty" or "Full", and only "Full" blocks entry.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    public string Type = "Empty";
    public Vector2Int Coords;
    public TileEntity entity;
    
    public virtual void Awake()
    {
        Type = "Empty";
    }
    public virtual bool DenyEntryFor(TileEntity EnteranceEntity)
    {
        if (Type == "Full") return true;
        else return false;
    }

    public virtual CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[0];
    }
    public virtual void SetData(CompactableDataEntry[] dataEntries)
    {
    }
    public virtual EditListingInfo[] GetEditListingInfo()
    {
        return new EditListingInfo[0];
    }

    public virtual void UpdateSprite()
    {
        if (Type == "Full")
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Full;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Empty;
        }
    }

    /// <summary>
    /// Called by TileEntity.SetTile after the entity has been recorded on this tile.
    /// </summary>
    public virtual void NewEntity(TileEntity entity)
    {

    }

    public virtual void LogicUpdate()
    {
    }
}
