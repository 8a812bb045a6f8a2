/*
 * Each logic tick the boulder first tries to fall one tile, and once it rests on another boulder
 * it may roll sideways off it. Rolling checks the right side, then the left, for a tile beside and
 * a tile diagonally below that both exist, accept the boulder and are empty. A free side starts a
 * trembling phase: the timer resets, the sprite jitters around its tile, and once timer exceeds
 * TremblingTime the boulder moves that way. TrembleCheck stops a boulder from rolling while
 * anything in the column beneath it is trembling. Interaction lets a player push it sideways.
 */
using UnityEngine;

public class Boulder : TileEntity
{
    /// <summary>
    /// Threshold the inherited timer must exceed before a trembling boulder actually rolls.
    /// </summary>
    public float TremblingTime = 0.5f;
    /// <summary>
    /// Set while gravity moves the boulder and cleared once it rests; Breakable and Enemy read it
    /// to tell a falling boulder from a resting one.
    /// </summary>
    public bool Speed;
    /// <summary>
    /// True while the boulder shakes on a ledge before rolling; TrembleCheck reports it to boulders
    /// stacked above.
    /// </summary>
    public bool Trembling;
    
    public virtual void Awake()
    {
        Type = "Boulder";
        MoveSpeed = 0.2f;
    }

    public override void LogicUpdate()
    {
        // Gravity is tried first every tick, so a boulder that can fall never considers rolling.
        var GravityFall = AttemptMove(Vector2Int.down);

        // Every later step reads tile.Coords, so stop here if the boulder has no tile.
        if (!tile)
            return;

        if (GravityFall)
            Speed = true;
        else
        {
            var FallsLeft = false;
            var FallsRight = false;

            if (!Moving)
            {
                // Speed is cleared only after the move animation has ended and the fall attempt
                // has failed.
                Speed = false;

                if (GameMaster.master.GetTile(tile.Coords + Vector2Int.down))
                {
                    var Below = GameMaster.master.GetTile(tile.Coords + Vector2Int.down).entity;

                    if (Below != null)
                    {
                        // Only a Boulder or a subclass below gives a surface to roll off; any
                        // other entity leaves this boulder resting.
                        if (Below.GetType().IsSubclassOf(typeof(Boulder)) || Below.GetType() == typeof(Boulder))
                        {
                            // A boulder below that is trembling, or rests on one that is, blocks
                            // rolling, so a stack does not slide all at once.
                            if (!((Boulder)Below).TrembleCheck())
                            {
                                // Rolling right needs the tile beside and the tile diagonally
                                // below to exist and accept this boulder.
                                if (GameMaster.master.GetTile(tile.Coords + Vector2Int.right) != null
                                    && GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, -1)) != null
                                    && !GameMaster.master.GetTile(tile.Coords + Vector2Int.right).DenyEntryFor(this)
                                    && !GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, -1)).DenyEntryFor(this))
                                {
                                    var Side = GameMaster.master.GetTile(tile.Coords + Vector2Int.right).entity;
                                    var DiagonalSide = GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, -1)).entity;

                                    if (Side == null && DiagonalSide == null)
                                    {
                                        // On the first ticks this only flags a free side; the move
                                        // waits until trembling has lasted past TremblingTime.
                                        if (Trembling && timer > TremblingTime)
                                            AttemptMove(Vector2Int.right);

                                        FallsRight = true;
                                    }
                                }

                                if (GameMaster.master.GetTile(tile.Coords + Vector2Int.left) != null
                                    && GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, -1)) != null
                                    && !GameMaster.master.GetTile(tile.Coords + Vector2Int.left).DenyEntryFor(this)
                                    && !GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, -1)).DenyEntryFor(this))
                                {
                                    var Side = GameMaster.master.GetTile(tile.Coords + Vector2Int.left).entity;
                                    var DiagonalSide = GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, -1)).entity;

                                    if (Side == null && DiagonalSide == null)
                                        if (Trembling && timer > TremblingTime)
                                            AttemptMove(Vector2Int.left);
                                        else
                                            FallsLeft = true;
                                }
                            }
                        }
                    }
                }

                // With no free side, shaking stops and the sprite snaps back to its tile, with z
                // of -1 keeping it in front of the tile.
                if (!FallsLeft && !FallsRight)
                {
                    Trembling = false;
                    transform.position = tile.transform.position + new Vector3(0f, 0f, -1f);
                }
                else
                {
                    // The first tick with a free side starts trembling and resets the timer; later
                    // ticks jitter.
                    if (!Trembling)
                    {
                        Trembling = true;
                        timer = 0f;
                    }
                    else
                    {
                        // Each tick moves halfway toward a random point within 0.1 of the tile
                        // centre, e.g. Random.Range giving 0.15 yields an offset of +0.05.
                        transform.position = Vector3.Lerp(
                            transform.position,
                            tile.transform.position + new Vector3(Random.Range(0f, 0.2f) - 0.1f, Random.Range(0f, 0.2f) - 0.1f, -1f),
                            0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true if this boulder, or any Boulder or Gem in the unbroken column directly beneath
    /// it, is trembling; recursion ends at a non-trembling boulder with something else or nothing
    /// below.
    /// </summary>
    public virtual bool TrembleCheck()
    {
        if (!Trembling)
        {
            if (GameMaster.master.GetTile(tile.Coords + Vector2Int.down))
            {
                var Below = GameMaster.master.GetTile(tile.Coords + Vector2Int.down).entity;

                if (Below != null)
                {
                    if (Below.Type == "Boulder" || Below.Type == "Gem")
                        return ((Boulder)Below).TrembleCheck();
                }
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Only a horizontal push by the player succeeds, and only when the boulder cannot fall; the
    /// short-circuit means AttemptMove runs only after the earlier checks pass.
    /// </summary>
    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        return Dir.y == 0 && Entity.Type == "Player"
               && !CheckMove(Vector2Int.down)
               && AttemptMove(Dir);
    }
}
