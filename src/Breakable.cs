/*
 * A tile entity that breaks when something enters it: by default the player breaks it, and two
 * flags let boulders break it too, either only while falling or always. Interaction returns true
 * whenever it destroys itself.
 */
using UnityEngine;

public class Breakable : TileEntity
{
    private bool ByPlayer = true;
    /// <summary>
    /// Both are false by default, so boulders do not break it unless one is set.
    /// </summary>
    private bool ByBoulderWithoutSpeed;
    private bool ByBoulderWithSpeed;
    
    public void Start()
    {
        Type = "Breakable";
    }
    
    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        if (ByPlayer && Entity.Type == "Player")
        {
            ProperDestroy();
            return true;
        }

        if (Entity.Type == "Boulder")
            if ((ByBoulderWithSpeed && ((Boulder)Entity).Speed) || ByBoulderWithoutSpeed)
            {
                ProperDestroy();
                return true;
            }
            
        return false;
    }

    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Breakable;
    }
}
