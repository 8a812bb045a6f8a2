using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

public class MenuMaster : MonoBehaviour
{
    public static MenuMaster menuMaster;

    public GameObject BaseMenu;
    public GameObject EditMenu;
    public Lister EditLister;
    public GameObject CampaignMenu;
    public Lister CampaignLister;

    [DllImport("__Internal", EntryPoint = "redirect")]
    private static extern void redirect(string url);

    [DllImport("__Internal", EntryPoint = "download")]
    private static extern void download(string filename, byte[] data, int dataLength);

    public void Start()
    {
        // Static reference for other scripts; the last MenuMaster to start wins.
        menuMaster = this;
        Menu();
    }

    public void Menu(string menu = "Base")
    {
        // Exactly one menu is active; an unknown name hides all three.
        BaseMenu.SetActive(menu == "Base");
        EditMenu.SetActive(menu == "Edit");
        if (menu == "Edit")
        {
            // Lists are rebuilt each time a menu opens so they reflect saved files.
            EditLister.list();
        }
        CampaignMenu.SetActive(menu == "Campaign");
        if (menu == "Campaign")
        {
            CampaignLister.list();
        }
    }

    /// <summary>
    /// Creates a blank level with some basic information and goes to Edit stage.
    /// </summary>
    public void EditNew()
    {
        StaticHolder.level = new Level();
        // A new level is 25 by 25, so the tile array holds 625 default entries.
        StaticHolder.level.Width = StaticHolder.level.Height = 25;
        StaticHolder.level.TileDataArray = new TileDataType[StaticHolder.level.Width * StaticHolder.level.Height];
        StaticHolder.level.ThemeInt = 1; // default theme for the game
        // Loads by build index while other code loads "Editor" by name; both must be the same
        // scene.
        SceneManager.LoadScene(2);
    }

    public void OpenDeveloperSite()
    {
        // WebGL cannot start processes, so the browser is redirected through the imported JS
        // function.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            redirect("https://developer.example:1025");
        }
        else
        {
            Process.Start(new ProcessStartInfo("https://developer.example:1025") { UseShellExecute = true });
        }
    }
    /// <summary>
    /// this will quit the application.
    /// </summary>
    public void Quit()
    {
        Application.Quit();
    }
    /// <summary>
    /// This is used to provide the ability to open the level location folder from inside the application.
    /// </summary>
    public void OpenLevelFolder()
    {
        // windows specific method of opening explorer at specific directory.
        Process.Start("explorer.exe", (Application.persistentDataPath).Replace('/', '\\') + "\\levels\\");
        // Builds a Windows path with backslashes; PlatformDependent can hide this option
        // elsewhere.
        UnityEngine.Debug.Log("Opening: " + (Application.persistentDataPath).Replace('/', '\\') + "\\levels\\");
    }

    /// <summary>
    /// Download all the levels in the localstorage.
    /// </summary>
    public void DownloadLevels()
    {
        // Each level triggers its own browser download through the imported function, so it only
        // works in WebGL.
        foreach (string levelName in SaveManager.LocalLevelNames("EditorLevels"))
        {
            Level level = SaveManager.LoadLocal(levelName, "EditorLevels");
            byte[] data = SaveManager.LevelToByteArray(level);
            download(level.name + ".dat", data, data.Length);
        }
    }
}
