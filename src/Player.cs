/*
 * The player entity. While in control, it reads one direction per logic tick from WASD or the
 * arrow keys and tries to move, and R makes it die to restart. Dying removes it from its tile and,
 * half a second later, asks GameMaster to return to the last checkpoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : TileEntity
{
    public bool InControl = true;

    public void Awake()
    {
        MoveSpeed = 0.2f;
        Type = "Player";
    }
    public override void LogicUpdate()
    {
        if (InControl)
        {
            if (Input.GetKey(KeyCode.R)) Die();

            Vector2Int inp = new Vector2Int(0, 0);
            // The else-if chain ranks up over left, down and right, so only one axis moves at a
            // time; for example, holding W and D moves up.
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) inp = new Vector2Int(0, 1);
            else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) inp = new Vector2Int(-1, 0);
            else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) inp = new Vector2Int(0, -1);
            else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) inp = new Vector2Int(1, 0);


            if (inp.magnitude != 0) AttemptMove(inp);
        }
    }
    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        if (Entity.Type == "Boulder")
        {
            Boulder b = (Boulder)Entity;
            // A boulder crushes the player only when it lands on them from above while it has
            // Speed.
            if (Dir.y <= -1 && b.Speed) Die();
        }
        else if (Entity.Type == "Gem")
        {
            Gem g = (Gem)Entity;
            // A falling gem that lands on the player is collected instead of crushing. Its
            // ProperDestroy clears its tile, so the tile check in its AttemptMove stops it from
            // moving on.
            if (Dir.y <= -1 && g.Speed)
            {
                Entity.ProperDestroy();
                return true;
            }
            return false;
        }
        else if (Entity.Type == "Enemy")
        {
            Die();
        }
        return false;
    }
    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Player;
    }

    public void Die()
    {
        Debug.Log("Very dead");
        // Only the sprite renderer is removed, so the object stays alive and the
        // ReturnToCheckpoint coroutine can run.
        Destroy(GetComponent<SpriteRenderer>());
        tile.entity = null;
        tile = null;
        InControl = false;
        StartCoroutine(ReturnToCheckpoint());
    }


    public IEnumerator ReturnToCheckpoint()
    {
        yield return new WaitForSeconds(0.5f);
        GameMaster.master.Checkpoint();
        yield break;
    }
}
