/*
 * A filter tile whose AllowPlayer flag splits entities into two groups: players and companion
 * boulders, and everything else. It lets one group through and blocks the other. The flag also
 * picks the sprite and is saved as entry 0.
 */
using UnityEngine;

public class Exclusion : Tile
{
    public bool AllowPlayer;
    public override void Awake()
    {
        Type = "Exclusion";
    }

    public override bool DenyEntryFor(TileEntity EnteranceEntity)
    {
        if (AllowPlayer)
        {
            // With AllowPlayer true, only "Player" and "CompanionBoulder" pass; for example, a
            // "Boulder" gets true here and is denied.
            return !(EnteranceEntity.Type == "Player")&&!(EnteranceEntity.Type == "CompanionBoulder");
        }
        else
        {
            // With AllowPlayer false, the result is the exact inverse: those two types are denied
            // and everything else passes.
            return EnteranceEntity.Type == "Player" || EnteranceEntity.Type == "CompanionBoulder";
        }
    }

    public override void UpdateSprite()
    {
        if (AllowPlayer)
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Exclusion_Other;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Exclusion_Player;
        }
    }
    public override CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[]
        {
            new CompactableDataEntry(0, AllowPlayer)
        };
    }
    public override void SetData(CompactableDataEntry[] dataEntries)
    {
        for (int i = 0; i < dataEntries.Length; i++)
        {
            if (dataEntries[i].Index == 0)
            {
                AllowPlayer = dataEntries[i].ValueBool;
            }
        }
    }
    public override EditListingInfo[] GetEditListingInfo()
    {
        return new EditListingInfo[]
        {
            new EditListingInfo("Allow Player", 0, AllowPlayer.ToString(), "if true only players and companion boulders can pass, if false then everythign else can.", EditListingInfo.EditListingType.Boolean),
        };
    }
}
