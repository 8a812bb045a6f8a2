/*
 * Drives the level editor. While DoEdit is on, the left mouse button paints the selected tile ID
 * in Place mode, and either button selects a tile for the EditLister in Edit mode. WASD or the
 * arrow keys step a camera target one tile at a time inside the level bounds. Menu switches the
 * editor panels, and Test and StopTest hand control to GameMaster's play mode and back. Save and
 * SaveAs write GameMaster.GetLevel() to the "EditorLevels" store. StaticHolder.level is kept in
 * step because a restart reloads from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using System.Runtime.CompilerServices;

public class Editor : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so other scripts can reach the running editor.
    /// </summary>
    public static Editor editor;
    /// <summary>
    /// True only while the Edit panel is shown (see Menu). It gates painting, camera steps and
    /// copy/paste in Update.
    /// </summary>
    public bool DoEdit = false;
    public Level LevelHolder;
    public Transform EditorCamPoint;
    /// <summary>
    /// Seconds the camera target waits before each one-tile step, so held keys move it at most
    /// about ten tiles per second.
    /// </summary>
    private float CamMoveSpeed = 0.1f; 
    /// <summary>
    /// Set while a Move coroutine runs, so Update starts no second one until that step ends.
    /// </summary>
    private bool CamMoving = false;
    /// <summary>
    /// Update adds deltaTime every frame, and Move resets it when a step begins.
    /// </summary>
    private float MoveTimer;
    /// <summary>
    /// Highest tile coordinate the camera target may reach on each axis. Start and GetCamMax
    /// overwrite this default from the level size.
    /// </summary>
    private Vector2Int CamMax = new Vector2Int(49,49);
    public GameObject FileMenu;
    public GameObject EditMenu;
    public GameObject SaveMenu;
    public InputField SaveNameField;
    public Lister SaveLister;
    public GameObject LevelSettingsMenu;

    public enum Modes {
        Place, Edit
    }
    public Modes Mode = Modes.Place;    
    public int TileID;
    public Lister PlaceLister;
    public Lister EditLister;
    /// <summary>
    /// Static, so the clipboards are shared by every Editor instance and outlive this component.
    /// </summary>
    public static CompactableDataEntry[] TileClipboard;
    public static CompactableDataEntry[] TileEntityClipboard;
    public CompactableDataEntry[] DebugClipBoard1;
    public CompactableDataEntry[] DebugClipBoard2;
    // Start is called before the first frame update
    public IEnumerator Start()
    {
        editor = this;
        // Shows the Edit panels at once, which also turns DoEdit on.
        Menu("Edit");

        // Waiting to the end of the first frame lets GameMaster.Start run first. Then master
        // exists, and the Play menu it opened is replaced by "None", which also turns game logic
        // off.
        yield return new WaitForEndOfFrame();
        GameMaster.master.Menu("None");

        // Example: a 50 by 30 level gives CamMax (49, 29), the last tile index on each axis.
        CamMax = new Vector2Int(StaticHolder.level.Width, StaticHolder.level.Height) - Vector2Int.one;
        // While editing, the main camera tracks the movable target instead of the player.
        Camera.main.GetComponent<Follow>().ToFollow = EditorCamPoint;

        PlaceLister.list();
    }

    // Update is called once per frame
    public void Update()
    {
        // Mirrors the static clipboards into public instance fields, which Unity can show in the
        // Inspector; static fields it cannot show.
        DebugClipBoard1 = TileClipboard;
        DebugClipBoard2 = TileEntityClipboard;

        MoveTimer += Time.deltaTime;

        // Clicks over UI elements are ignored, so pressing a menu button doesn't paint the tile
        // behind it.
        if (DoEdit && !EventSystem.current.IsPointerOverGameObject()) {
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1)) {
                Vector2 MousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Tiles sit at integer world positions equal to their grid indices, so rounding
                // gives the cell: world (3.6, -0.4) becomes (4, 0). For cells outside the grid,
                // SetTileAt does nothing.
                Vector2Int MousePosCheckTile = new Vector2Int(Mathf.RoundToInt(MousePosInWorld.x), Mathf.RoundToInt(MousePosInWorld.y));

                if (Mode == Modes.Place) {
                    if (Input.GetMouseButton(0)) {
                        GameMaster.master.SetTileAt(TileID, MousePosCheckTile);
                    }else if (Input.GetMouseButton(1)) {
                        // The right button erases by painting tile ID 1, the same ID LoadLevel
                        // uses for cells with no stored data.
                        GameMaster.master.SetTileAt(1, MousePosCheckTile);
                    }
                }
                else if (Mode == Modes.Edit) {
                    // In Edit mode either button selects the tile under the cursor.
                    EditTileAttributesAt(MousePosCheckTile);
                }
            }
        }

        if (DoEdit && !CamMoving) {
            // Keys add up, so W and D together give (1, 1), a diagonal step. Opposite keys cancel
            // to zero and start nothing.
            Vector2Int Direction = new Vector2Int(0, 0);
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) {
                Direction += new Vector2Int(0, 1);
            }
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
                Direction += new Vector2Int(-1, 0);
            }
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) {
                Direction += new Vector2Int(0, -1);
            }
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
                Direction += new Vector2Int(1, 0);
            }

            if (Direction.magnitude != 0) {
                StartCoroutine(Move(Direction));
            }
        }

        if (DoEdit && Mode == Modes.Edit) {
            // C and V act only while a tile is selected. If both are pressed in the same frame, C
            // wins.
            if (((EditLister)EditLister).EditTile != null) {
                if (Input.GetKeyDown(KeyCode.C)) {
                    ((EditLister)EditLister).Copy();
                }
                else if (Input.GetKeyDown(KeyCode.V)) {
                    ((EditLister)EditLister).Paste();
                }
            }
        }
    }

    public void EditTileAttributesAt(Vector2Int Coords) {
        EditLister lister = (EditLister)EditLister;
        // The list is rebuilt only when the selection changes, so holding the button on one tile
        // doesn't relist every frame. Outside the grid GetTile returns null, and the selection
        // becomes null.
        if (lister.EditTile == null || lister.EditTile.Coords != Coords) {
            lister.EditTile = GameMaster.master.GetTile(Coords);
            lister.list();
        }
    }

    /// <summary>
    /// Steps the camera target one tile in dir after CamMoveSpeed seconds. Any axis pointing past
    /// the bounds is zeroed first: at x = 49 with CamMax.x 49, a step of (1, 1) becomes (0, 1). If
    /// both axes are zeroed, nothing happens and CamMoving stays false.
    /// </summary>
    public IEnumerator Move(Vector2Int dir) {
        //dont let the player go outside the level bounderies
        //made stupidly does too bad tho
        if (((EditorCamPoint.position.x >= CamMax.x && dir.x > 0) || (EditorCamPoint.position.x <= 0 && dir.x < 0))) {
            dir = new Vector2Int(0, dir.y);
        }
        if (((EditorCamPoint.position.y >= CamMax.y && dir.y > 0) || (EditorCamPoint.position.y <= 0 && dir.y < 0))) {
            dir = new Vector2Int(dir.x, 0);
        }

        if (dir != Vector2Int.zero) {
            CamMoving = true;

            // Reset here so the wait counts from the start of this step, while Update keeps
            // advancing the timer.
            MoveTimer = 0;
            while (MoveTimer < CamMoveSpeed) {

                yield return new WaitForEndOfFrame(); //make sure the player only moves at 1 unit per CamMoveSpeed
            }
            EditorCamPoint.position += new Vector3(dir.x, dir.y, 0);

            CamMoving = false;
        }
    }


    public void SetEdit(string s) {
        // Sets the tile ID the left button paints, mapping its type name through StaticHolder.
        TileID = StaticHolder.TileTypeToInt(s);
    }

    public void SetEdit(int i) {
        TileID = i;
    }

    /// <summary>
    /// Each panel is active only when its own name is passed. Any other name, such as "None" or "",
    /// hides them all and turns DoEdit off.
    /// </summary>
    public void Menu(string menu ="Edit") {
        FileMenu.SetActive(menu == "File");
        EditMenu.SetActive(menu =="Edit");
        DoEdit = menu == "Edit";

        // PlaceLister is refreshed on every switch, whatever the menu.
        PlaceLister.list();

        SaveMenu.SetActive(menu == "Save");
        if (menu == "Save")
        {
            SaveLister.list();
        }

        LevelSettingsMenu.SetActive(menu == "LevelSettings");
    }

    public void Test()
    {
        GameObject Player = GameMaster.master.GetTileOrEntityOfType("Player");
        if (Player != null)
        {
            // The camera follows the player during the test. With no player, it stays on the
            // editor target and the test still starts.
            Camera.main.GetComponent<Follow>().ToFollow = Player.transform;
        }
        else
        {
            Debug.Log("No player in the scene?");
        }
        
        // Snapshots the current grid into StaticHolder.level. GameMaster.Restart reloads from it,
        // which is how StopTest returns to this state.
        LevelHolder = GameMaster.master.GetLevel();
        StaticHolder.level = LevelHolder;
        GameMaster.master.Menu("Play");
        Menu("None");
        // Disabling the component stops Editor.Update, so nothing is painted and the camera target
        // stays put during the test.
        enabled = false;
    }

    public void StopTest()
    {
        // Restart reloads StaticHolder.level, dropping changes made while playing, and turns game
        // logic and the Play UI on. The Menu calls after it turn both off again.
        GameMaster.master.Restart();
        Camera.main.GetComponent<Follow>().ToFollow = EditorCamPoint;

        GameMaster.master.Menu("");
        GameMaster.master.DoGameLogic = false;
        Menu("Edit");
        enabled = true;
    }

    public void Save()
    {
        // Saves under the level's current name, which SaveAs can change.
        SaveManager.SaveLocal(GameMaster.master.GetLevel(), "EditorLevels");
    }

    public void SaveAs()
    {
        // An empty name is ignored, and the Save panel stays open.
        if (SaveNameField.text != "") {
            Level Level = GameMaster.master.GetLevel();
            // Renaming GameMaster too makes later Save calls and snapshots use the new name.
            Level.name = GameMaster.master.LevelName = SaveNameField.text;

            SaveManager.SaveLocal(Level, "EditorLevels");

            Menu("Edit");
        }
    }
    public void SaveAsMenu()
    {
        LevelHolder = GameMaster.master.GetLevel();
        // Prefills the field with the current name.
        SaveNameField.text = LevelHolder.name;

        Menu("Save");
    }

    public void BackToMainMenu() {
        SceneManager.LoadScene("Menu");
    }

    public void SetMode(string mode) {
        // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
        // neither "Place" nor "Edit".
        Mode = (Modes)System.Enum.Parse(typeof(Modes), mode);

        if (Mode == Modes.Place) {
            PlaceLister.list();
        }else if (Mode == Modes.Edit) {
            EditLister.list();
        }
    }

    public void GetCamMax() {
        // Recomputes the bounds from the live grid after a resize and pulls the camera target back
        // inside past the far edge. Example: shrinking to 40 columns with the target at x = 55
        // gives CamMax.x 39 and moves it 16 units left.
        CamMax = new Vector2Int(GameMaster.master.tiles.Length, GameMaster.master.tiles[0].Length) - Vector2Int.one;
        if (EditorCamPoint.transform.position.x > CamMax.x) {
            EditorCamPoint.transform.position -= Vector3.right * (EditorCamPoint.transform.position.x - CamMax.x);
        }
        if (EditorCamPoint.transform.position.y > CamMax.y) {
            EditorCamPoint.transform.position -= Vector3.up * (EditorCamPoint.transform.position.y - CamMax.y);
        }
    }
}
