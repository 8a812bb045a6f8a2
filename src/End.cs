/*
 * A goal tile that only players may enter; a player arriving on it triggers GameMaster's win.
 */
using UnityEngine;

public class End: Tile
{
    public override void Awake()
    {
        Type = "End";
    }
    public override bool DenyEntryFor(TileEntity EnteranceEntity)
    {
        return !(EnteranceEntity.Type == "Player");
    }
    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.End;
    }
    public override void NewEntity(TileEntity entity)
    {
        // NewEntity runs from SetTile, which StartMove calls, so the win fires when the move
        // begins, not when the slide ends.
        if (entity.Type == "Player")
        {
            GameMaster.master.Win();
        }
    }

}
