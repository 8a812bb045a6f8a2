/*
 * A collectable entity built on Boulder. A player bumping into it destroys it and steps into its
 * cell. Its point tier is saved and edited as entry 0 and shown as a tint on the gem sprite.
 */
using UnityEngine;

public class Gem : Boulder
{
    public byte PointTier = 1;

    public override void Awake()
    {
        Type = "Gem";
        MoveSpeed = 0.2f;
    }

    /// <summary>
    /// After ProperDestroy clears the target cell, returning true lets the player's AttemptMove
    /// step in; any other entity is refused.
    /// </summary>
    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        if (Entity.Type == "Player")
        {
            ProperDestroy();
            return true;
        }
        return false;
    }

    public override void UpdateSprite()
    {
        Color32 SpriteColor;
        if (Mathf.Abs(PointTier) == 1) SpriteColor = new Color32(255, 200, 23, 255);//Yellow
        else if (Mathf.Abs(PointTier) == 2) SpriteColor = new Color32(255, 23, 77, 255);//Red
        else if (Mathf.Abs(PointTier) == 3) SpriteColor = new Color32(170, 84, 255, 255);//Purple
        else SpriteColor = new Color32(255, 255, 255, 255); //Invalid : White

        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        sr.sprite = GameMaster.master.CurrentTheme.Gem;
        sr.color = SpriteColor;
    }
    public override CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[]
        {
            new CompactableDataEntry(0, PointTier)
        };
    }
    public override void SetData(CompactableDataEntry[] dataEntries)
    {
        for (int i = 0; i < dataEntries.Length; i++)
        {
            if (dataEntries[i].Index == 0)
            {
                PointTier = dataEntries[i].ValueByte;
                // Loaded or edited values are clamped, so 0 becomes 1 and 7 becomes 3. The white
                // tint is reached only if PointTier is set some other way.
                PointTier = (byte)Mathf.Clamp(PointTier, 1, 3);
            }
        }
    }
    public override EditListingInfo[] GetEditListingInfo()
    {
        return new EditListingInfo[]
        {
           new EditListingInfo("Value", 0, PointTier.ToString(), "1, 3", EditListingInfo.EditListingType.Byte),
        };
    }
}
