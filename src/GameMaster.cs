/*
 * Runs the live level. It builds a grid of Tile objects, tiles[x][y] placed at world position (x,
 * y), and a growable array of TileEntity objects from a Level, then updates them each frame;
 * GetLevel turns the grid back into a Level. Checkpoints and resizing go through that round trip:
 * GetLevel to snapshot, change the data, then LoadLevel to rebuild everything. Start sets the
 * static master reference and loads StaticHolder.level, and Restart re-runs Start. DoGameLogic,
 * switched by Menu, decides whether logic updates run. Signals is refreshed from NewSignals once
 * per logic frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMaster : MonoBehaviour
{
    public string LevelName = "defaultlevel";
    public TileTheme CurrentTheme;
    public byte CurrentThemeIndex;
    /// <summary>
    /// Column-major, tiles[x][y]. LoadLevel makes every column level.Height long, and GetTile and
    /// GetLevel rely on that by using tiles[0].Length as the height.
    /// </summary>
    public Tile[][] tiles;
    /// <summary>
    /// May keep null or destroyed entries, which Update skips. It grows one slot per
    /// InstantiateTileEntity call and is emptied by ClearLevel.
    /// </summary>
    public TileEntity[] Entities;
    public GameObject PlayerObject;
    public Level CheckpointLevel;
    public bool CheckpointReached;

    /// <summary>
    /// All three share one length. SignalsSet is cleared before each tile logic pass, and Signals
    /// is overwritten by a copy of NewSignals after it.
    /// </summary>
    public bool[] Signals;
    public bool[] SignalsSet;
    public bool[] NewSignals;

    //UI
    [Header("UI")]
    public TextPopup popup;
    public GameObject PlayUI;
    public GameObject PauseMenu;
    public GameObject WinMenu;
    /// <summary>
    /// Menu sets this true only for "Play", and Restart sets it true directly. When false, logic
    /// stops but entities still get MoveUpdate.
    /// </summary>
    public bool DoGameLogic = true;
    public static GameMaster master;

    /// <summary>
    /// Restart calls this too, so every call reallocates the signals and reloads
    /// StaticHolder.level.
    /// </summary>
    public void Start() {
        Signals = new bool[100];
        SignalsSet = new bool[Signals.Length];
        NewSignals = new bool[Signals.Length];
        master = this;
        if (DoGameLogic) {
            Menu("Play");
        }
        LoadLevel(StaticHolder.level);
    }

    public void Update()
    {
        if (DoGameLogic) {
            // Every entity moves before any runs its logic, so logic sees this frame's positions.
            // The i.tile test skips entities not on a tile, including ones whose tile was
            // destroyed.
            foreach (TileEntity i in Entities) {
                if (i != null && i.tile) {
                    i.MoveUpdate();
                }
            }
            foreach (TileEntity i in Entities) {
                if (i != null && i.tile) {
                    i.LogicUpdate();
                }
            }

            // NewSignals is not cleared here, so its values carry over until overwritten.
            for (int i = 0; i < SignalsSet.Length; i++) {
                SignalsSet[i] = false;
            }

            foreach (Tile[] i in tiles) {
                foreach (Tile j in i) {
                    j.LogicUpdate();
                }
            }

            // Copying after all tiles have run means changes made to NewSignals this frame show up
            // in Signals only from the next frame.
            NewSignals.CopyTo(Signals, 0);
        }
        else {
            // With logic off (editor, pause or win), entities still get MoveUpdate.
            foreach (TileEntity i in Entities) {
                if (i != null && i.tile) {
                    i.MoveUpdate();
                }
            }
        }
    }

    public GameObject InstantiateTileEntity(GameObject Prefab, Vector2Int Coords) { 
        GameObject g = Instantiate(Prefab); 
        // The array grows by one with a full copy each time, so adding n entities copies O(n²)
        // slots in total.
        TileEntity[] newEntities = new TileEntity[Entities.Length + 1]; 
        Entities.CopyTo(newEntities, 0); 
        newEntities[Entities.Length] = g.GetComponent<TileEntity>(); 
        Entities = newEntities;
        TileEntity E = g.GetComponent<TileEntity>();
        // Attaches the new entity to the tile at Coords.
        E.SetTile(GetTile(Coords), true);
        E.UpdateSprite();
        return g;
    }

    public void ClearLevel()
    {
        // Skipped on the first load, when no grid exists yet. Destroy takes effect at the end of
        // the frame, so the old objects still exist while LoadLevel builds the new ones.
        if (tiles != null) {
            foreach (Tile[] TilesArr in tiles) {
                foreach (Tile t in TilesArr) {
                    Destroy(t.gameObject);
                    if (t.entity != null)
                    {
                        Destroy(t.entity.gameObject);
                    }
                }
            }
            Entities = new TileEntity[0];
            // Signals are reset with the level, so no channel state carries over between loads.
            Signals = new bool[100];
            SignalsSet = new bool[Signals.Length];
            NewSignals = new bool[Signals.Length];
        }
    }

    public void LoadLevel(Level level) {
        ClearLevel();

        LevelName = level.name;
        CurrentTheme = StaticHolder.Themes[level.ThemeInt];
        CurrentThemeIndex = (byte)level.ThemeInt;

        // TileDataArray is read column by column: cell (x, y) uses index x * Height + y, so (2, 3)
        // in a 10-high level is entry 23. Cells past the array's end get type 1 with no data.
        int dataIndex = 0;
        tiles = new Tile[level.Width][];
        for (int x = 0; x < level.Width; x++) {
            tiles[x] = new Tile[level.Height];
            for (int y = 0; y < level.Height; y++) {
                int TypeID = 1;
                CompactableDataEntry[] DataEntries = new CompactableDataEntry[0];
                if (dataIndex < level.TileDataArray.Length) {
                    TypeID = level.TileDataArray[dataIndex].Type;
                    DataEntries = level.TileDataArray[dataIndex].DataEntries;
                }
                Tile t = TileAndEntityFromInt(new Vector2Int(x, y), TypeID);
                // When the type spawns an entity, the stored data belongs to the entity, not to
                // the tile under it.
                if (t.entity != null) {
                    t.entity.SetData(DataEntries);
                    t.entity.UpdateSprite();
                }
                else {
                    t.SetData(DataEntries);
                }
                t.UpdateSprite();
                dataIndex += 1;
            }
        }
        // Each overwrite restores the tile that lay under an entity, since the main array holds
        // only the entity's type for that cell. The entity is unhooked and unparented first, so
        // SetTileAt neither destroys it directly nor takes it down as a child of the old tile. It
        // is then attached to the new tile.
        for (int i = 0; i < level.TileOverwritePositions.Length; i++) {
            Tile OverwriteTile = GetTile(level.TileOverwritePositions[i]);
            TileEntity ent = OverwriteTile.entity;
            OverwriteTile.entity = null;
            ent.transform.parent = null;
            SetTileAt(level.TileOverwriteArray[i].Type, level.TileOverwritePositions[i]);
            // SetTileAt puts a new object in the grid, so the tile is fetched again.
            OverwriteTile = GetTile(level.TileOverwritePositions[i]);
            OverwriteTile.SetData(level.TileOverwriteArray[i].DataEntries);
            OverwriteTile.entity = ent;
            ent.tile = OverwriteTile;
            ent.transform.parent = OverwriteTile.transform;
            OverwriteTile.UpdateSprite();
        }

    }

    public Tile TileAndEntityFromInt(Vector2Int Coords, int ID) {
        // Each tile is parented under this object and named by its coordinates. Its world position
        // equals its grid index, so one world unit is one tile.
        Tile t = Instantiate(StaticHolder.TilePrefabFromInt(ID)).GetComponent<Tile>();
        t.gameObject.transform.parent = transform;
        t.gameObject.name = "Tile: " + Coords.x.ToString() + ", " + Coords.y.ToString();
        t.Coords = Coords;
        tiles[Coords.x][Coords.y] = t;

        t.transform.position = new Vector3(Coords.x, Coords.y, 0);

        // Full and Empty get their Type name set here. Types that carry an entity spawn it on top
        // of the tile, and the rest need nothing beyond the prefab.
        string s = StaticHolder.IntToTileType(ID);
        if (s == "Full")
        {
            t.Type = "Full";
        }
        else if (s == "Empty")
        {
            t.Type = "Empty";
        }
        else if (s == "End")
        {
            
        }
        else if (s == "Player")
        {
            (t as Sign).Text = "Use WASD/arrows to move. R Resets the stage!";
            // The player entity spawns on its start tile, a Sign holding the controls hint. The
            // camera follows it only when game logic is on, so the editor keeps its own camera
            // target.
            Transform PlayerTransform = InstantiateTileEntity(StaticHolder.PlayerPrefab, t.Coords).transform;
            if (DoGameLogic)
            {
                Camera.main.GetComponent<Follow>().ToFollow = PlayerTransform;
            }
        }
        else if (s == "Breakable")
        {
            InstantiateTileEntity(StaticHolder.BreakablePrefab, t.Coords);
        }
        else if (s == "Boulder")
        {
            InstantiateTileEntity(StaticHolder.BoulderPrefab, t.Coords);
        }
        else if (s == "Gem")
        {
            InstantiateTileEntity(StaticHolder.GemPrefab, t.Coords);
        }
        else if (s == "Enemy")
        {
            InstantiateTileEntity(StaticHolder.EnemyPrefab, t.Coords);
        }
        else if (s == "Button")
        {
            
        }
        else if (s == "Door")
        {
            
        }
        else if (s == "ZeroGravityBoulder")
        {
            InstantiateTileEntity(StaticHolder.ZeroGravityBoulderPrefab, t.Coords);
        }
        else if (s == "CompanionBoulder")
        {
            InstantiateTileEntity(StaticHolder.CompanionBoulderPrefab, t.Coords);
        }
        else if (s == "Exclusion")
        {
            
        }

        t.UpdateSprite();
        return t;
    }

    public Tile GetTile(Vector2Int Coords) {
        // Returns null outside the grid instead of throwing. The height check uses column 0, so
        // all columns must be equally long.
        if (Coords.x < tiles.Length && Coords.x >= 0 && Coords.y < tiles[0].Length && Coords.y >= 0) {
            return tiles[Coords.x][Coords.y];
        }
        else {
            return null;
        }
    
    }

    /// <summary>
    /// Replaces the cell with a fresh tile of the given type, destroying the old tile and any
    /// entity on it. Coordinates outside the grid are ignored.
    /// </summary>
    public void SetTileAt(int type, Vector2Int coords) {
        Tile currentTileOrEntity = GetTile(coords);
        if (currentTileOrEntity != null) {
            if (currentTileOrEntity.entity != null) {
                Destroy(currentTileOrEntity.entity.gameObject);
            }
            Destroy(currentTileOrEntity.gameObject);
            TileAndEntityFromInt(coords, type);
        }
    }
    
    /// <summary>
    /// Snapshots the grid into a Level in the same column-major order LoadLevel reads.
    /// </summary>
    public Level GetLevel() {
        Level lvl = new Level();

        lvl.name = LevelName;
        lvl.ThemeInt = CurrentThemeIndex;
        lvl.Width = tiles.Length;
        lvl.Height = tiles[0].Length;

        lvl.TileDataArray = new TileDataType[tiles.Length * tiles[0].Length];
        int index = 0;
        for (int x = 0; x < tiles.Length; x++) {
            for (int y = 0; y < tiles[0].Length; y++) {
                // A cell with an entity stores the entity's type and data, not the tile's. Type
                // IDs are cast to byte, so they must be below 256.
                if (tiles[x][y].entity == null)
                {
                    lvl.TileDataArray[index] = new TileDataType(
                    (byte)StaticHolder.TileTypeToInt(tiles[x][y].Type),
                    tiles[x][y].GetData());
                }
                else
                {
                    lvl.TileDataArray[index] = new TileDataType(
                    (byte)StaticHolder.TileTypeToInt(tiles[x][y].entity.Type),
                    tiles[x][y].entity.GetData());
                }
                index += 1;
            }
        }

        List<TileDataType> overwriteTileData = new List<TileDataType>();
        List<Vector2Int> overwritePositions = new List<Vector2Int>();

        for (int x = 0; x < tiles.Length; x++) {
            for (int y = 0; y < tiles[0].Length; y++) {
                // The tile under an entity goes into the overwrite lists unless it is "Empty".
                // Those cells reload with whatever tile the entity's own type ID creates.
                if (tiles[x][y].entity != null && tiles[x][y].Type != "Empty") {
                    overwriteTileData.Add(new TileDataType(
                        (byte)StaticHolder.TileTypeToInt(tiles[x][y].Type),
                        tiles[x][y].GetData()));
                    overwritePositions.Add(new Vector2Int(x, y));
                }
            }
        }
        lvl.TileOverwriteArray = overwriteTileData.ToArray();
        lvl.TileOverwritePositions = overwritePositions.ToArray();

        return lvl;
    }
    
    /// <summary>
    /// Game logic runs only under the Play menu. Pause, Win or any other name stops it.
    /// </summary>
    public void Menu(string menu ="Play") {
        PlayUI.SetActive(menu == "Play");
        DoGameLogic = menu =="Play";
        PauseMenu.SetActive(menu == "Pause");
        WinMenu.SetActive(menu == "Win");
    }

    public void BackToMainMenu() {
        SceneManager.LoadScene("Menu");
    }

    public void Win() {
        Menu("Win");
    }

    /// <summary>
    /// Clears the checkpoint and re-runs Start, which reloads StaticHolder.level, not the last
    /// checkpoint.
    /// </summary>
    public void Restart() {
        DoGameLogic = true;

        CheckpointReached = false;

        Start();
    }

    /// <summary>
    /// Returns to the saved checkpoint snapshot if there is one; otherwise restarts the level.
    /// </summary>
    public void Checkpoint() {
        if (CheckpointReached)
        {
            Debug.Log("Checkpoint");
            LoadLevel(CheckpointLevel);
        }
        else
        {
            Restart();
        }
    }

    public void SaveCheckpoint()
    {
        // A full GetLevel snapshot, so returning restores every tile and entity as they were at
        // this moment.
        CheckpointLevel = GetLevel();
        CheckpointReached = true;
    }
    
    /// <summary>
    /// Scans column by column from (0, 0) and returns the first match, checking a cell's tile
    /// before its entity. Returns null when nothing matches. Editor.Test uses it to find the
    /// player.
    /// </summary>
    public GameObject GetTileOrEntityOfType(string type) {
        for (int x = 0; x < tiles.Length; x++) {
            for (int y = 0; y < tiles[x].Length; y++) {
                if (tiles[x][y].Type == type) {
                    return tiles[x][y].gameObject;
                }
                if (tiles[x][y].entity != null) {
                    if (tiles[x][y].entity.Type == type) {
                        return tiles[x][y].entity.gameObject;
                    }
                }
            }
        }
        return null;
    }

    public void ChangeTheme(int ThemeIndex) {
        // Stores the index for GetLevel, then redraws every tile and entity with UpdateSprite.
        CurrentThemeIndex = (byte)ThemeIndex;
        CurrentTheme = StaticHolder.Themes[ThemeIndex];
        for (int x = 0; x < tiles.Length; x++) {
            for (int y = 0; y < tiles[0].Length; y++) {
                tiles[x][y].UpdateSprite();
                if (tiles[x][y].entity != null)
                {
                    tiles[x][y].entity.UpdateSprite();
                }
                Debug.Log(tiles[x][y].name);
            }
        }
    }

    /// <summary>
    /// Positive values add columns or rows on that side, and negative ones remove them.
    /// ChangeSizeLeft(2) adds two columns on the left, shifting everything right by two.
    /// </summary>
    public void ChangeSizeLeft(int i)
    {
        ChangeSize(i,0,0,0);
    }
    public void ChangeSizeRight(int i)
    {
        ChangeSize(0, i, 0, 0);
    }
    public void ChangeSizeTop(int i)
    {
        ChangeSize(0,0,i,0);
    }
    public void ChangeSizeBottom(int i)
    {
        ChangeSize(0, 0, 0, i);
    }
    /// <summary>
    /// Rebuilds the level through a GetLevel snapshot. It copies the old column-major data into a
    /// resized array, fills new cells with type 0, shifts the tiles under entities, then reloads
    /// the result.
    /// </summary>
    public void ChangeSize(int left, int right, int top, int bottom)
    {
        Level lvl = GetLevel();

        //limit size, must stay greater than 0 and smaller than 65535 (2^16-1)
        if (lvl.Width + left + right <= 0 || lvl.Width + left + right > ushort.MaxValue)
        {
            // A rejected width cancels both sides of that axis. Height is checked separately.
            left = right = 0;
        }
        if (lvl.Height + top + bottom <= 0 || lvl.Height + top + bottom > ushort.MaxValue)
        {
            top = bottom = 0;
        }

        TileDataType[] NewTileDataArray = new TileDataType[(lvl.Width + left + right) * (lvl.Height + top + bottom)];
        int index = 0;
        int dataIndex = 0;

        // Cropping the left skips whole old columns, Height entries each. Cropping the bottom
        // skips the first rows of the first kept column.
        if (left < 0)
        {
            dataIndex += lvl.Height * -left;
        }
        if (bottom < 0)
        {
            dataIndex += -bottom;
        }
        for (int x = 0; x < lvl.Width + left + right; x++)
        {
            for (int y = 0; y < lvl.Height + top + bottom; y++)
            {
                // New cells outside the old area take a default entry of type 0, and the rest are
                // copied in order.
                if (x < left || y < bottom || x >= left + lvl.Width || y >= bottom + lvl.Height)
                {
                    NewTileDataArray[index] = new TileDataType(0);
                    index += 1;
                }
                else
                {
                    NewTileDataArray[index] = lvl.TileDataArray[dataIndex];
                    index += 1;
                    dataIndex += 1;
                }
            }
            // After each new column, the cursor jumps over the cropped top of this old column and
            // the cropped bottom of the next. Example: an old 4 by 5 level with left = -1 and
            // bottom = -1 starts at entry 6 (column 1, row 1), copies 6 to 9, then moves to 11
            // (column 2, row 1).
            if (bottom < 0)
            {
                dataIndex += -bottom;
            }
            if (top < 0)
            {
                dataIndex += -top;
            }
        }
        lvl.Width += left + right;
        lvl.Height += top + bottom;
        lvl.TileDataArray = NewTileDataArray;
        // The tiles under entities move with the shift, and those cropped away are dropped.
        List<Vector2Int> OverwritePositions = new List<Vector2Int>();
        List<TileDataType> OverwriteArray = new List<TileDataType>();
        for (int i = 0; i < lvl.TileOverwritePositions.Length; i++)
        {
            // Example: left = 2 moves (3, 4) to (5, 4).
            Vector2Int p = lvl.TileOverwritePositions[i] + new Vector2Int(left, bottom);
            if (p.x >= 0 && p.y >= 0 && p.x < lvl.Width && p.y < lvl.Height)
            {
                OverwritePositions.Add(p);
                OverwriteArray.Add(lvl.TileOverwriteArray[i]);
            }
        }
        lvl.TileOverwritePositions = OverwritePositions.ToArray();
        lvl.TileOverwriteArray = OverwriteArray.ToArray();
        LoadLevel(lvl);
    }
}
