using UnityEngine;

/// <summary>
/// Builds and lays out listings under ListingParent; subclasses override list() and call one of the
/// overloads here.
/// </summary>
public class Lister : MonoBehaviour
{
    /// <summary>
    /// This is the main thing to call when constructing a list.
    /// Overialying behaviour is to be based directly on this base function to assure compatibility.
    /// </summary>
    /// <returns></returns>
    public virtual Listing[] list() { return new Listing[0]; }
    /// <summary>
    /// Main method to override if lists require specialised behaviour.
    /// Uses the given information to create a number of copies of "ListingPrefab".
    /// </summary>
    /// <param name="ListingPrefab"></param>
    /// <param name="Count"></param>
    /// <returns></returns>
    public Listing[] list(GameObject ListingPrefab, int Count)
    {
        Listing[] ListReturn = new Listing[Count];
        // Clear keeps ListingParent's first child, so that child must be a placeholder not meant
        // for listing.
        Clear();
        float ItemHeight = ListingPrefab.GetComponent<RectTransform>().sizeDelta.y;
        float ItemWidth = ListingPrefab.GetComponent<RectTransform>().sizeDelta.x;
                    
        if (AutoColumns)
        {
            // A stretched prefab (unequal anchors) cannot sit in fixed-width columns, so one
            // column is forced.
            if (ListingPrefab.transform.GetComponent<RectTransform>().anchorMin != ListingPrefab.transform.GetComponent<RectTransform>().anchorMax)
            {
                Columns = 1;
                Debug.Log("Auto Column: 1 from stretch");
            }
            else
            {
                float width = ItemWidth + ColumnSpacer;
                // Tolerance lets a row fit when rounding leaves it a fraction short; with 100 wide
                // items, 25 spacers and a 349.6 parent, (349.6-25+0.5)/125 gives 2.
                float Maxwidth = ListingParent.rect.width - ColumnSpacer + AutoColumnTolerance;
                // Guards against zero or negative widths so the division below stays positive and
                // finite.
                if (width <= 0)
                {
                    if (width < 0)
                        width *= -1;
                    else
                        width = 1;
                }
                Columns = (int)(Maxwidth / width);
                if (Columns < 1)
                {
                    Debug.LogWarning("Auto Column Waring: Got under one column! Setting to one as backup.\nDebuginfo:" + Maxwidth + " / " + width);
                    Columns = 1;
                }
            }
        }

        // Row count is Count/Columns rounded up, so 5 items in 2 columns is 2.5, giving 3 rows;
        // height is Spacer + rows*(Spacer+ItemHeight).
        if (!AutoColumns && !AdaptListingToFitColumns)
            ListingParent.sizeDelta = new Vector2(ListingParent.sizeDelta.x, Spacer + (Spacer + ItemHeight) * Mathf.CeilToInt(Count / (float)Columns));
        else
            ListingParent.sizeDelta = new Vector2(0, Spacer + (Spacer + ItemHeight) * Mathf.CeilToInt(Count / (float)Columns));

        // should listings adapt to fit in the columns the best way possible?
        if (AdaptListingToFitColumns)
            ItemWidth = (ListingParent.rect.width - ColumnSpacer * (Columns + 1)) / Columns;

        // column counts from 1 within the row.
        int row = 0;
        int column = 1;
        for (int i = 0; i < Count; i++)
        {
            // Setup object
            GameObject newObj = Instantiate<GameObject>(ListingPrefab);
            Listing list = newObj.GetComponent<Listing>();

            // set width accordingly
            if (AdaptListingToFitColumns && ListingPrefab.transform.GetComponent<RectTransform>().anchorMin == ListingPrefab.transform.GetComponent<RectTransform>().anchorMax)
                list.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemWidth, list.GetComponent<RectTransform>().sizeDelta.y);

            // Set runs before the subclass assigns data, so Set on a listing must work with its
            // prefab defaults.
            list.Set();
            newObj.name = ListingPrefab.name + ": " + i.ToString();

            newObj.transform.SetParent(ListingParent, false);
            list.lister = this;

            // Position Object
            RectTransform rect = newObj.GetComponent<RectTransform>();
            ListReturn[i] = list;

            // One column keeps the prefab's x and anchors and only stacks rows downward from the
            // top.
            if (Columns == 1)
            {
                rect.anchoredPosition = new Vector3(rect.anchoredPosition.x, -Spacer - ItemHeight / 2 - (ItemHeight + Spacer) * row);
                row++;
            }
            else
            {
                // Left half of columns is anchored to the top-left and right half to the
                // top-right, so each side's gaps are measured from its own edge; with 3 columns
                // only column 1 is left-anchored.
                if (column <= Columns / 2)
                {
                    rect.anchorMin = new Vector2(0, 1);
                    rect.anchorMax = new Vector2(0, 1);
                    // ColumnSpacer is both the outer margin and the gap between columns.
                    rect.anchoredPosition = new Vector3(ColumnSpacer + ItemWidth / 2 + (ItemWidth + ColumnSpacer) * (column - 1), -Spacer - ItemHeight / 2 - (ItemHeight + Spacer) * row);
                }
                else
                {
                    rect.anchorMin = new Vector2(1, 1);
                    rect.anchorMax = new Vector2(1, 1);
                    rect.anchoredPosition = new Vector3(-ColumnSpacer - ItemWidth / 2 - (ItemWidth + ColumnSpacer) * (Columns - column), -Spacer - ItemHeight / 2 - (ItemHeight + Spacer) * row);
                }
                column++;
                if (column > Columns)
                {
                    column = 1;
                    row++;
                }
            }
        }

        return ListReturn;
    }

    /// <summary>
    /// If you have multiple kinds of listings, use this instead.
    /// </summary>
    /// <param name="ListingPrefabs"></param>
    public Listing[] list(GameObject[] ListingPrefabs)
    {
        // Mixed prefabs: an empty array only clears the list.
        int Count = ListingPrefabs.Length;
        Listing[] ListReturn = new Listing[Count];
        Clear();        
        if (Count == 0) return ListReturn;

        // Calc average height
        float Height = 0;
        for (int i = 0; i < ListingPrefabs.Length; i++)
        {
            Height += ListingPrefabs[i].GetComponent<RectTransform>().sizeDelta.y;
        }
        // Average height is only used for the parent size; positions use each prefab's real
        // height.
        Height /= ListingPrefabs.Length;
        float ItemWidth = ListingPrefabs[0].GetComponent<RectTransform>().sizeDelta.x;

        if (AutoColumns)
        {
            if (ListingPrefabs[0].transform.GetComponent<RectTransform>().anchorMin != ListingPrefabs[0].transform.GetComponent<RectTransform>().anchorMax)
            {
                Columns = 1;
            }
            else
            {
                float width = ItemWidth + ColumnSpacer;
                if (width <= 0)
                {
                    if (width < 0)
                        width *= -1;
                    else
                        width = 1;
                }
                // Uses sizeDelta.x, not rect.width as the other overload does, so with stretched
                // parents it can differ.
                Columns = (int)((ListingParent.sizeDelta.x - ColumnSpacer) / width);
                if (Columns < 1)
                {
                    Columns = 1;
                }
            }
        }

        ListingParent.sizeDelta = new Vector2(ListingParent.sizeDelta.x, Spacer + (Spacer + Height) * Mathf.CeilToInt(Count / (float)Columns));
        if (AdaptListingToFitColumns)
            ItemWidth = (ListingParent.rect.width - ColumnSpacer * (Columns + 1)) / Columns;


        int row = 0;
        int column = 1;
        float Pos = 0f;
        for (int i = 0; i < Count; i++)
        {
            Height = ListingPrefabs[i].GetComponent<RectTransform>().sizeDelta.y;

            // Setup object
            GameObject listObj = Instantiate<GameObject>(ListingPrefabs[i]);
            Listing list = listObj.GetComponent<Listing>();

            list.Set();
            listObj.name = ListingPrefabs[i].name + ": " + i.ToString();

            listObj.transform.SetParent(ListingParent, false);
            list.lister = this;

            // Position Object
            RectTransform rect = listObj.GetComponent<RectTransform>();
            ListReturn[i] = list;

            if (Columns == 1)
            {
                rect.anchoredPosition = new Vector3(rect.anchoredPosition.x, -Spacer - Height / 2 - Pos);
                row++;
            }
            else
            {
                if (column <= Columns / 2)
                {
                    rect.anchorMin = new Vector2(0, 1);
                    rect.anchorMax = new Vector2(0, 1);
                    rect.anchoredPosition = new Vector3(ColumnSpacer + ItemWidth / 2 + (ItemWidth + ColumnSpacer) * (column - 1), -Spacer - Height / 2 - Pos);
                }
                else
                {
                    rect.anchorMin = new Vector2(1, 1);
                    rect.anchorMax = new Vector2(1, 1);
                    rect.anchoredPosition = new Vector3(-ColumnSpacer - ItemWidth / 2 - (ItemWidth + ColumnSpacer) * (Columns - column), -Spacer - Height / 2 - Pos);
                }
                column++;
                if (column > Columns)
                {
                    column = 1;
                    row++;
                }
            }
            // Pos grows once a row is full, so items in the same row line up.
            if (column == 1)
                Pos += Spacer + Height;
        }
        return ListReturn;
    }

    /// <summary>
    /// This is used to clear the GameObjects in ListingParent besides the first GameObject.
    /// </summary>
    public void Clear()
    {
        // Iterates backwards and stops before index 0 so destroying does not shift unvisited
        // children and the first child survives.
        for (int i = ListingParent.childCount - 1; i > 0; i--)
        {
            DestroyImmediate(ListingParent.GetChild(i).gameObject);
        }
    }


    /// <summary>
    /// This is the vertical spacing between listings.
    /// </summary>
    public float Spacer = 25; 

    /// <summary>
    /// This makes <see cref="Columns"/> be calculated from the available width, with a minimum of 1.
    /// </summary>
    public bool AutoColumns = false;
    public float AutoColumnTolerance = 0.5f;

    /// <summary>
    /// This is to see if listings should adapt to the maximum available width depending on the amount of columns.
    /// </summary>
    public bool AdaptListingToFitColumns = false; // should listings adapt to fit in the columns the best way possible?

    /// <summary>
    /// The amount of allowed columns. If too many listings are added then columns add height to adjust.
    /// This is overwritten if <see cref="AutoColumns"/> is <see langword="true"/>.
    /// </summary>
    public int Columns = 1;

    /// <summary>
    /// This is the horisontal spacing between listings.
    /// </summary>
    public float ColumnSpacer = 25;

    /// <summary>
    /// This is where to put all the newly created listings. This is also the reference for when calculating sizes.
    /// </summary>
    public RectTransform ListingParent;
}
