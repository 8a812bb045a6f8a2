using UnityEngine;

/// <summary>
/// Holds what the scenes share: the level to load, the themes, the prefabs and the tile type ids.
/// The assets are handed in at start.
/// </summary>
public static class StaticHolder
{
    public static Level level;
    public static TileTheme[] Themes;

    // Entities
    public static GameObject PlayerPrefab;
    public static GameObject BreakablePrefab;
    public static GameObject BoulderPrefab;
    public static GameObject GemPrefab;
    public static GameObject EnemyPrefab;
    public static GameObject ZeroGravityBoulderPrefab;
    public static GameObject CompanionBoulderPrefab;

    // Tiles
    public static GameObject TilePrefab;
    public static GameObject EndPrefab;
    public static GameObject ButtonPrefab;
    public static GameObject DoorPrefab;
    public static GameObject SignPrefab;
    public static GameObject CheckpointPrefab;
    public static GameObject ExclusionPrefab;

    // Neither a level name (LevelNameValidator), a version nor a value holds these.
    public static string LevelStringSplitter1 = "\n";
    public static string LevelStringSplitter2 = "=";

    /// <summary>
    /// The index of each type is its id in the level data.
    /// </summary>
    private static string[] TileTypes = {
        "Full", "Empty", "End", "Player", "Breakable", "Boulder", "Gem", "Enemy",
        "Button", "Door", "ZeroGravityBoulder", "Sign", "Checkpoint", "CompanionBoulder", "Exclusion"
    };

    public static string IntToTileType(int ID)
    {
        return TileTypes[ID];
    }

    public static int TileTypeToInt(string s)
    {
        return System.Array.IndexOf(TileTypes, s);
    }

    /// <summary>
    /// Entity types stand on a plain tile, except the player, who starts on a sign.
    /// </summary>
    public static GameObject TilePrefabFromInt(int ID)
    {
        string s = IntToTileType(ID);
        if (s == "End") return EndPrefab;
        else if (s == "Player" || s == "Sign") return SignPrefab;
        else if (s == "Button") return ButtonPrefab;
        else if (s == "Door") return DoorPrefab;
        else if (s == "Checkpoint") return CheckpointPrefab;
        else if (s == "Exclusion") return ExclusionPrefab;

        return TilePrefab;
    }
}
