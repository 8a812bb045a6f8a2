/*
 * A pressure-plate tile that drives one shared signal channel. Each logic tick it reports whether
 * an entity is standing on it, and it shows a pressed sprite while occupied. It lets every entity
 * in and stores only its channel number for saving and editing.
 */
using UnityEngine;

public class Button_Tile : Tile
{
    public byte Signal;

    public override void Awake()
    {
        Type = "Button";
    }
    public override bool DenyEntryFor(TileEntity EnteranceEntity)
    {
        return false;
    }
    public override void UpdateSprite()
    {
        if(entity == null)GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Button;
        else GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Button_Pressed;
    }
    public override void LogicUpdate()
    {
        // Once an occupied button has set SignalsSet for this channel, later buttons on the same
        // channel skip this block. That way one pressed button keeps the channel true even when
        // other buttons on it are empty.
        if (!GameMaster.master.SignalsSet[Signal])
        {
            if (entity != null) GameMaster.master.SignalsSet[Signal] = true;
            GameMaster.master.NewSignals[Signal] = entity != null;
        }

        UpdateSprite();
    }
    public override CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[]
        {
            new CompactableDataEntry(0, Signal)
        };
    }
    public override void SetData(CompactableDataEntry[] dataEntries)
    {
        for (int i = 0; i < dataEntries.Length; i++)
        {
            if (dataEntries[i].Index == 0)
            {
                Signal = dataEntries[i].ValueByte;
            }
        }
    }
    public override EditListingInfo[] GetEditListingInfo()
    {
        return new EditListingInfo[]
        {
            new EditListingInfo("Signal", 0, Signal.ToString(), "0, 99", EditListingInfo.EditListingType.Byte)
        };
    }
}
