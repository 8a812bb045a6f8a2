/*
 * Fills a palette list with one TileListing for each entry of TileStringsToList, in array order.
 * Each listing shows the current theme's sprite for its tile string.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileLister : Lister
{
    public string[] TileStringsToList;
    public GameObject ListingPrefab;

    /// <summary>
    /// This can be overriden to implement more specialised behaviour.
    /// </summary>
    public override Listing[] list()
    {
        // The base call has already run Set on each copy before TileString was assigned, so Set is
        // called again after the assignment.
        Listing[] returnableListing = list(ListingPrefab, TileStringsToList.Length);

        int i = 0;
        foreach (Listing list in returnableListing)
        {
            TileListing tl;
            if (tl = (TileListing)list)
            {
                tl.TileString = TileStringsToList[i];
                tl.gameObject.name = ListingPrefab.name + ": " + TileStringsToList[i];
                tl.transform.SetParent(ListingParent, false);

                tl.lister = this;
                tl.Set();
            }
            i++;
        }

        return returnableListing;
    }
}
