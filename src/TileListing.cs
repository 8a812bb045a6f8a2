using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TileListing : Listing
{
    // Events
    public void SetEdit()
    {
        Editor.editor.SetEdit(TileString);
    }

    // settings, references and getters & setters
    public string TileString;
    public Image TileImage;

    /// <summary>
    /// This is used to apply data like pictures and texts to the graphical representation.
    /// </summary>
    public override void Set()
    {
        // Needs GameMaster.master and its CurrentTheme to exist when this runs.
        TileImage.sprite = GameMaster.master.CurrentTheme.GetSpriteByString(TileString); // Set the graphical image to reflect the tile.
    }
}
