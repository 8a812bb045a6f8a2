using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelListing : Listing
{
    // Events

    public void Delete()
    {
        // The list is rebuilt afterwards so the deleted level's row disappears; this row is
        // destroyed during that rebuild.
        SaveManager.DeleteLocal(LevelName, FolderName);
        lister.list();
    }

    /// <summary>
    /// This will take you to the editor with this level opened.
    /// </summary>
    public void Edit()
    {
        // The level is passed to the next scene through StaticHolder since loading a scene
        // replaces this one.
        StaticHolder.level = SaveManager.LoadLocal(LevelName, FolderName);
        SceneManager.LoadScene("Editor");
    }

    /// <summary>
    /// Copy the name of this level to the "Saving Name"-field in the editor.
    /// </summary>
    public void SaveAs() // For convenience sake
    {
        // Needs Editor.editor to exist, so this only works while the Editor scene is loaded.
        Editor.editor.SaveNameField.text = LevelName;
    }

    /// <summary>
    /// This will take you straight into the game with this level played.
    /// </summary>
    public void Play()
    {
        StaticHolder.level = SaveManager.LoadLocal(LevelName, FolderName);
        SceneManager.LoadScene("Play");
    }

    // settings, references and getters & setters

    public string LevelName;
    public string FolderName;
    public Image LevelImage;
    public Text NameText;

    /// <summary>
    /// This is used to apply data like pictures and texts to the graphical representation.
    /// </summary>
    public override void Set()
    {
        NameText.text = LevelName; // Set the graphical text to reflect the levelname.
    }
}
