/*
 * An enemy that walks in a straight line given by Direction (0 up, 1 right, 2 down, 3 left) and
 * turns back when a move fails. Contact with the player kills the player, while a falling boulder
 * or gem arriving from above destroys it. Direction is saved and restored as data entry 0 and
 * exposed to the editor as a direction field.
 */
using UnityEngine;

public class Enemy : TileEntity
{
    [Range(0, 3)] 
    public byte Direction;

    public void Awake()
    {
        MoveSpeed = 0.3f;
        Type = "Enemy";
    }

    public override void LogicUpdate()
    {
        if (!Moving)
        {
            var dir = Vector2Int.zero;

            switch (Direction)
            {
                case 0:
                    dir = Vector2Int.up;
                    break;

                case 1:
                    dir = Vector2Int.right;
                    break;

                case 2:
                    dir = Vector2Int.down;
                    break;

                case 3:
                    dir = Vector2Int.left;
                    break;
            }

            // dir stays zero only for a Direction outside 0 to 3, in which case the enemy stands
            // still.
            if (dir.magnitude != 0)
                if (!AttemptMove(dir))
                {
                    // Adding or subtracting 2 reverses the heading: 1 right becomes 3 left, 2 down
                    // becomes 0 up.
                    if (Direction >= 2)
                        Direction -= 2;
                    else
                        Direction += 2;
                }
        }
    }

    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        switch (Entity.Type)
        {
            case "Player":
                ((Player)Entity).Die();
                break;
            
            case "Boulder":
            case "Gem":
                var boulder = (Boulder)Entity;
                
                // Dir.y below zero means the boulder arrived moving downward; a resting boulder
                // leaves the enemy alive.
                if (Dir.y < 0 && boulder.Speed)
                    ProperDestroy();
                
                break;
        }
        
        // Returns false in every case, even after destroying itself.
        return false;
    }

    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Enemy;
    }

    public override CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[]
        {
            new CompactableDataEntry(0, Direction)
        };
    }

    public override void SetData(CompactableDataEntry[] dataEntries)
    {
        // Only the entry with index 0 is read; with no such entry Direction keeps its current
        // value.
        foreach (var data in dataEntries)
            if (data.Index == 0)
                Direction = data.ValueByte;
    }

    public override EditListingInfo[] GetEditListingInfo()
    {
        return new EditListingInfo[]
        {
            new("Direction", 0, Direction.ToString(), "",
                EditListingInfo.EditListingType.Direction),
        };
    }
}
