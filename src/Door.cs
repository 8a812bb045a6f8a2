/*
 * A tile that blocks entities while closed and opens according to one signal channel, read from
 * GameMaster's Signals on each logic tick. NormallyClosed chooses the polarity, and an entity
 * standing in the doorway holds it open, so it never closes on an occupant. Horizontal only picks
 * the sprite. Signal, Horizontal and NormallyClosed are saved as entries 0, 1 and 2.
 */
using UnityEngine;

public class Door : Tile
{
    public bool Open;
    public bool Horizontal;
    public bool NormallyClosed = true;
    public byte Signal;

    public override void Awake()
    {
        Type = "Door";
    }
    public override bool DenyEntryFor(TileEntity EnteranceEntity)
    {
        return !Open;
    }
    public override void UpdateSprite()
    {
        if (!Open &&!Horizontal)
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.DoorV;
        }
        else if (Open && !Horizontal)
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.DoorV_Open;
        }
        else if (!Open && Horizontal)
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.DoorH;
        }
        else if (Open && Horizontal)
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.DoorH_Open;
        }
    }

    public override void LogicUpdate()
    {
        // Signal on with NormallyClosed gives open, and signal off without NormallyClosed gives
        // open; any other case is closed unless occupied. For example, NormallyClosed false with
        // the signal true gives false || false || occupied.
        Open = (GameMaster.master.Signals[Signal] && NormallyClosed) || (!GameMaster.master.Signals[Signal] && !NormallyClosed) || entity != null;
        UpdateSprite();
    }

    public override CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[]
        {
            new CompactableDataEntry(0, Signal),
            new CompactableDataEntry(1, Horizontal),
            new CompactableDataEntry(2, NormallyClosed),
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
            else if (dataEntries[i].Index == 1)
            {
                Horizontal = dataEntries[i].ValueBool;
            }
            else if (dataEntries[i].Index == 2)
            {
                NormallyClosed = dataEntries[i].ValueBool;
                // Open is recomputed here so an edited door shows its new state at once. It reads
                // whatever Signal holds at this moment, so the new channel is used only if entry 0
                // comes before entry 2 in the array.
                Open = (GameMaster.master.Signals[Signal] && NormallyClosed) || (!GameMaster.master.Signals[Signal] && !NormallyClosed) || entity != null;
            }
        }
    }
    public override EditListingInfo[] GetEditListingInfo()
    {
        return new EditListingInfo[]
        {
            new EditListingInfo("Signal", 0, Signal.ToString(), "0, 99", EditListingInfo.EditListingType.Byte),
            new EditListingInfo("Horizontal", 1, Horizontal.ToString(), "This is purely visual", EditListingInfo.EditListingType.Boolean),
            new EditListingInfo("Normally closed", 2, NormallyClosed.ToString(), "if false then signal will close", EditListingInfo.EditListingType.Boolean),
        };
    }
}
