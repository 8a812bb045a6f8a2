/*
 * A Boulder variant with its own Type tag and theme sprite, sharing Boulder's falling and rolling
 * logic.
 */
using UnityEngine;

public class CompanionBoulder : Boulder
{
    public virtual void Awake()
    {
        Type = "CompanionBoulder";
        MoveSpeed = 0.2f;
    }

    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.CompanionBoulder;
    }
}
