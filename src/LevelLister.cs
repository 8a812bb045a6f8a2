/*
 * Fills the level browser with one LevelListing for each saved level name in Folder. The base
 * Lister builds and positions copies of ListingPrefab, then each copy gets its level name and
 * folder and is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelLister : Lister
{
    public string Folder = "EditorLevels";
    public GameObject ListingPrefab;

    /// <summary>
    /// This can be overriden to implement more specialised behaviour.
    /// </summary>
    public override Listing[] list()
    {
        string[] levelsNames = SaveManager.LocalLevelNames(Folder);
        // The base call has already parented each copy and called Set before the name was known,
        // so Set runs again below.
        Listing[] returnableListing = list(ListingPrefab, levelsNames.Length);

        int i = 0;
        // i advances in step with the listings, so the order of levelsNames decides the display
        // order.
        foreach (Listing list in returnableListing)
        {
            LevelListing ll;
            if (ll = (LevelListing)list)
            {
                ll.LevelName = levelsNames[i];
                ll.gameObject.name = ListingPrefab.name + ": " + levelsNames[i];
                ll.transform.SetParent(ListingParent, false);

                ll.lister = this;
                ll.FolderName = Folder;

                ll.Set();
            }
            i++;
        }

        return returnableListing;
    }
}
