/*
 * A tile that saves progress the first time a player enters it and then switches to its saved
 * sprite. Its saved flag is stored as entry 0, so a reloaded level keeps it.
 */
using UnityEngine;

public class Checkpoint : Tile
{
    public bool Saved = false;

    public override void Awake()
    {
        Type = "Checkpoint";
    }
    public override bool DenyEntryFor(TileEntity EnteranceEntity)
    {
        return false;
    }
    public override void UpdateSprite()
    {
        if (Saved)
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Checkpoint_Saved;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Checkpoint;
        }
    }
    public override void NewEntity(TileEntity entity)
    {
        // The Saved check means saving happens once; entering again does nothing, and so does any
        // non-player entity.
        if (entity.Type =="Player" && !Saved)
        {
            Saved = true;
            GameMaster.master.SaveCheckpoint();
            UpdateSprite();
        }
    }
    public override CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[]
        {
            new CompactableDataEntry(0, Saved)
        };
    }
    /// <summary>
    /// Only entry index 0 restores the flag; entries with other indices are ignored.
    /// </summary>
    public override void SetData(CompactableDataEntry[] dataEntries)
    {
        for (int i = 0; i < dataEntries.Length; i++)
        {
            if (dataEntries[i].Index == 0)
            {
                Saved = dataEntries[i].ValueBool;
            }
        }
    }
}
