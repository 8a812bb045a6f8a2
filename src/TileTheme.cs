/*
 * A theme asset that holds one sprite per tile and entity look. Tiles and entities pull their
 * sprites from GameMaster's current theme, and GetSpriteByString maps a type name to a
 * representative sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Theme", menuName = "TileScriptables/Theme", order = 1)]
public class TileTheme : ScriptableObject
{

    [Header("Tile")]
    public Sprite Empty;
    public Sprite Full;
    public Sprite End;
    public Sprite Button;
    public Sprite Button_Pressed;
    public Sprite DoorV, DoorV_Open, DoorH, DoorH_Open;
    public Sprite Sign;
    public Sprite Checkpoint, Checkpoint_Saved;
    public Sprite Exclusion_Player, Exclusion_Other;
    
    [Header("Entities")]
    public Sprite Breakable;
    public Sprite Boulder;
    public Sprite Gem;
    public Sprite ZeroGravityBoulder;
    public Sprite CompanionBoulder;
    public Sprite Player;
    public Sprite Enemy;
     
    /// <summary>
    /// Tiles with several states map to their default look, such as "Door" to DoorV and "Exclusion"
    /// to Exclusion_Player. Any unknown name falls back to Full.
    /// </summary>
    public Sprite GetSpriteByString(string s)
    {
        if (s == "Empty") return Empty;
        else if (s == "Full") return Full;
        else if (s == "End") return End;
        else if (s == "Button") return Button;
        else if (s == "Door") return DoorV;
        else if (s == "Breakable") return Breakable;
        else if (s == "Boulder") return Boulder;
        else if (s == "Gem")return Gem;
        else if (s == "Player") return Player;
        else if (s == "Enemy") return Enemy;
        else if (s == "ZeroGravityBoulder") return ZeroGravityBoulder;
        else if (s == "Sign") return Sign;
        else if (s == "Checkpoint") return Checkpoint;
        else if (s == "CompanionBoulder") return CompanionBoulder;
        else if (s == "Exclusion") return Exclusion_Player;


        return Full;
    }
}
