using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Built-in levels that ship inside the game rather than as level files.
/// </summary>
public static class LevelHolder
{
    // Column-major like Level.TileDataArray, 3 high: the player, a gem and the End stand on a floor.
    private static byte[] SunTiles = {
        0, 3, 1,
        0, 1, 1,
        0, 6, 1,
        0, 1, 1,
        0, 2, 1
    };

    public static void Sun()
    {
        Level level = new Level();
        level.name = "Sun";
        level.ThemeInt = 0;
        level.Width = 5;
        level.Height = 3;
        level.TileDataArray = new TileDataType[SunTiles.Length];
        for (int i = 0; i < SunTiles.Length; i++)
        {
            level.TileDataArray[i] = new TileDataType(SunTiles[i]);
        }
        StaticHolder.level = level;
        SceneManager.LoadScene("Play");
    }
}
