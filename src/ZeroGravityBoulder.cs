/*
 * A boulder with an empty logic update that never trembles, and that only a player can push, one
 * cell in the push direction.
 */
using UnityEngine;

public class ZeroGravityBoulder : Boulder
{
    public virtual void Awake()
    {
        Type = "ZeroGravityBoulder";
        MoveSpeed = 0.2f;
    }
    public override void LogicUpdate()
    {
        
    }
    public override bool TrembleCheck()
    {
        return false;
    }
    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        if (Entity.Type != "Player") return false;
        // Returning AttemptMove's result means the player follows only if the boulder actually
        // moved out of the way.
        return AttemptMove(Dir);
    }
    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.ZeroGravityBoulder;
    }
}
