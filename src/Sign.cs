/*
 * A passable tile holding a line of text, saved and edited as entry 0. It shows the text in
 * GameMaster's popup while a player stands on it.
 */
using UnityEngine;

public class Sign : Tile
{
    public string Text;
    public override void Awake()
    {
        Type = "Sign";
    }
    public override bool DenyEntryFor(TileEntity EnteranceEntity)
    {
        return false;
    }

    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Sign;
    }

    public override void LogicUpdate()
    {
        // The check compares the exact runtime type, so only a Player instance itself triggers it.
        // The popup is requested again on every logic tick while the player stays.
        if (entity != null && entity.GetType() == typeof(Player))
        {
            GameMaster.master.popup.Popup(Text, 0.25f);
        }
    }

    public override CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[]{
        new CompactableDataEntry(0, Text)
        };
    }
    public override void SetData(CompactableDataEntry[] dataEntries)
    {
        for (int i = 0; i < dataEntries.Length; i++)
        {
            if (dataEntries[i].Index == 0)
            {
                Text = dataEntries[i].ValueString;
            }
        }
    }
    public override EditListingInfo[] GetEditListingInfo()
    {
        return new EditListingInfo[]
        {
            new EditListingInfo("Text", 0, Text.ToString(), "", EditListingInfo.EditListingType.String),
        };
    }
}
