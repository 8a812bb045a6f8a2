/*
 * The base for anything that occupies a tile and moves on the grid. A move claims the target at
 * once: StartMove links the entity to the target tile, then MoveUpdate slides the transform over
 * MoveSpeed seconds, timed by the timer that Update advances. If another entity blocks the target,
 * that entity's Interaction decides whether the move goes ahead.
 */
using UnityEngine;

public class TileEntity : MonoBehaviour
{
    public string Type = "Def";
    public float MoveSpeed = 0.2f;
    public Tile tile;
    public bool Interactable = true;
    private Vector2 Origin;
    public bool Moving;
    public float timer;
    public void Update()
    {
        // The timer stops at one hour so it does not keep growing while idle; any value at or
        // above MoveSpeed already ends a slide.
        if (timer < 60 * 60) timer += Time.deltaTime;
    }
    public bool CheckMove(Vector2Int dir)
    {
        if (GameMaster.master.GetTile(tile.Coords + dir))
        {
            Tile t = GameMaster.master.GetTile(tile.Coords + dir);
            if (!t.DenyEntryFor(this))
            {
                // A tile that lets the entity in still refuses it while another entity is there.
                if (t.entity == null) return true;
            }
        }
        return false;
    }
    public virtual bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        ProperDestroy();
        return true;
    }
    public virtual bool AttemptMove(Vector2Int dir)
    {
        if (!Moving && CheckMove(dir))
        {
            StartMove(dir);
            return true;
        }
        else if (!Moving && GameMaster.master.GetTile(tile.Coords + dir))
        {
            Tile t = GameMaster.master.GetTile(tile.Coords + dir);
            // CheckMove has failed here, so a passable target must be occupied, which makes
            // t.entity non-null.
            if (!t.DenyEntryFor(this) && t.entity.Interactable && t.entity.Interaction(this, dir))
            {
                if (tile) //Make sure the tile wasnt destroyed
                {
                    StartMove(dir);
                    return true;
                }
            }
        }
        

        return false;
    }
    public bool SetTile(Tile newtile, bool SetLocation = true)
    {
        if (newtile != null)
        {
            if (tile != null) tile.entity = null;
            if (SetLocation)
            {
                transform.parent = newtile.transform;
                transform.position = newtile.transform.position + new Vector3(0, 0, -1);
                Origin = newtile.transform.position;
            }
            tile = newtile;
            tile.entity = this;
            tile.NewEntity(this);
            return true;
        }
        return false;
    }


    public virtual void LogicUpdate()
    {
    }
    public virtual void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Boulder;
    }
    public void StartMove(Vector2Int dir)
    {
        Moving = true;
        timer = 0;
        // Origin comes from grid coordinates, which MoveUpdate lerps as positions. SetLocation
        // false leaves the transform in place so it can slide.
        Origin = tile.Coords;
        SetTile(GameMaster.master.GetTile(tile.Coords + dir), false);
    }
    public void MoveUpdate()
    {
        if (timer < MoveSpeed)
        {
            // For example, with MoveSpeed 0.2 and timer 0.1, the entity is drawn halfway between
            // the old and new cells.
            Vector2 pos = Vector2.Lerp(Origin, tile.Coords, timer / MoveSpeed);
            transform.position = new Vector3(pos.x, pos.y, -1);
        }
        else
        {
            Origin = tile.Coords;
            Moving = false;
        }
    }
    public virtual CompactableDataEntry[] GetData()
    {
        return new CompactableDataEntry[0];
    }
    public virtual void SetData(CompactableDataEntry[] dataEntries)
    {
    }
    public void ProperDestroy()
    {
        // The tile link is cleared before destroying, so the cell reads as free at once.
        tile.entity = null;
        tile = null;
        Destroy(gameObject);
    }
    public virtual EditListingInfo[] GetEditListingInfo()
    {
        return new EditListingInfo[0];
    }
}
