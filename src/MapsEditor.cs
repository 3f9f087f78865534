/*
 * Builds and edits grid puzzle levels from a Unity UI. Sliders set the grid size, and DoCreate
 * fills a layout with one GridPrefab cell per tile, giving each cell its row, column and this
 * editor through Init. GetSprite and UpdateSprite read or write one cell in either the tile layer
 * (arrayValue) or the jelly layer (JellyValue); CurrentArray and IsJellyMode choose the layer.
 * AddPack turns the layers and the mode panels (feed, gift, locket, baking) into a JSON level
 * string. Save stores that string in PlayerPrefs, DoPlay hands it to GameModel, and Merge writes
 * it into map.json under its mode. Awake reads the map config and restores the last saved level,
 * and DoEdit reloads a stored level by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.MiniJSON;
using System.IO;

/// <summary>
/// Awake fills the dropdowns and registers every UI listener, so all inspector references must be
/// set before the object wakes. Most state lives in fields that those listeners keep in step with
/// the UI.
/// </summary>
public class MapsEditor : MonoBehaviour
{
    /// <summary>
    /// HE THONG QUAN LI MAP
    /// </summary>
    public enum stateAction
    {
        /// <summary>
        /// actionEditor holds one of these values. GetSprite writes the chosen item on Add and
        /// clears the active layer on Sub. For every other value it clears the tile layer.
        /// DoActionEditor only acts on New.
        /// </summary>
        None = 0,
        Add = 1,
        Sub = 2,
        New = 3,
        Save = 4
    }

    /// <summary>
    /// One palette entry. IdItem must parse as an int, because GetSprite stores int.Parse(IdItem)
    /// in a layer. UpdateSprite finds the sprite again by comparing IdItem with the stored int's
    /// ToString, so an id written as "07" would be stored as 7 and never matched.
    /// </summary>
    [System.Serializable]
    public struct ItemsLoad
    {
        public Sprite SpriteItem;
        public string IdItem;
    }
    [Header("Editor")]
    public Dropdown UILevelDropdown;
    public Dropdown UITypeDropdown;
    public Dropdown UIGameMode;
    public InputField UIID;
    public InputField UIMove;
    public InputField UIHardpoint;

    /// <summary>
    /// The UIID listener updates ID on every edit. DoEdit refuses to run while it is empty.
    /// </summary>
    protected string ID = string.Empty;
    protected int Move = 0;
    protected int TypeSelect = 0;
    protected int Level = 0;
    /// <summary>
    /// row and column follow the sliders on every change. DoCreate, AddPack and the jelly drawing
    /// all index the layers with these counts, so they are expected to match the array sizes.
    /// </summary>
    public int row = 0;
    public int column = 0;
    protected int hardpoint = 0;
    public InputField UINumberOfCandyType;
    protected int NumberOfCandyType = 0;

    [Header("Gift mode")]
    public Transform ParrentGiftMode;
    /// <summary>
    /// UIGiftlist options look like "[1]", "[1,2]" or "[1,2,3]". AddPack copies the selected text
    /// into the JSON as an array literal, and the loaders rebuild the same text to find the option
    /// again.
    /// </summary>
    public Dropdown UIGiftlist, UIGiftCol;

    [Header("Feed Mode")]
    public Transform ParrentFeedMode;
    /// <summary>
    /// Each listener parses its field on every change into the matching int below.
    /// </summary>
    public InputField UINumberOfFish, UIPercentFish;
    protected int NumberOfFish;
    protected int PercentFish;

    [Header("Locket Mode")]
    public Transform ParrentLocketMode;
    [System.Serializable]
    public struct LocketEdit
    {
        public Dropdown Type;
        public InputField Col, Row, HP;
    }
    public LocketEdit[] EditRange;

    /// <summary>
    /// The selected index n shows ParrentTypeLocket panels 0..n. AddPack writes n + 1 lockets.
    /// </summary>
    public Dropdown NumberOfLocket;
    public Transform[] ParrentTypeLocket;

    [Header("Baking Mode")]
    public Transform ParrentBakingMode;
    public Dropdown Reward;
    public InputField NumberCollectNumCommon;
    public InputField NumberCollectNumCupCake, SpawnNumCream, SpawnRateCream;
    public Toggle IsHaveCream, IsHaveCommon, IsHaveCupCake;

    [Header("Jelly mode")]
    public Dropdown UINumberJellyMode;

    [System.Serializable]
    public class JellyEdit
    {
        public Dropdown Type;
        public InputField Col, Row;
        public Dropdown Direction;
        public Button Draw;
        Transform Created;

        /// <summary>
        /// Registers the Draw click handler. Each press removes this row's previous piece and draws
        /// a new one at cell Row * column + Col of Jerryvalue, which is the gridPrefabs list that
        /// DoCreate refills in row-major order. For example, with column 9, Row "2" and Col "3" the
        /// handler picks index 21.
        /// </summary>
        public void DrawItem(List<Transform> Jerryvalue, MapsEditor maps)
        {
            Draw.onClick.AddListener(delegate
            {
                // A piece is only drawn when both the column and row fields have text.
                if (string.IsNullOrEmpty(Col.text) || string.IsNullOrEmpty(Row.text)) return;
                try
                {
                    // The old piece is taken out of ChocolateShowed before it is destroyed, so the
                    // list never keeps a destroyed transform.
                    if (Created != null) { maps.DeleteChocolate(Created); Destroy(Created.gameObject); }
                    // When int.Parse throws or the index falls outside the grid, the catch below
                    // swallows the exception and nothing new is drawn.
                    GameObject Position = Jerryvalue[int.Parse(Row.text) * maps.column + int.Parse(Col.text)].gameObject;
                    if (Position != null)
                    {
                        int w = 100, h = 100, distance = 100, Distance = 100;
                        // The Type index picks the piece size: 0 gives 100 by 200, 1 gives 210 by
                        // 420 and 2 gives 320 by 640. Any other index keeps the 100 by 100
                        // defaults.
                        switch (Type.value)
                        {
                            case 0:
                                w = 100; h = 200; distance = 100; Distance = 100;
                                break;
                            case 1:
                                w = 210; h = 420; distance = 200; Distance = 400;
                                break;
                            case 2:
                                w = 320; h = 640; distance = 300; Distance = 300;
                                break;

                        }
                        // The Direction index maps 0 to up, 1 to left, 2 to right and 3 to down.
                        // Both offset expressions equal (-50, 50), so every case anchors the piece
                        // 50 left and 50 up from the cell's local position.
                        switch (Direction.value)
                        {
                            case 0:
                                maps.CreateSpawnChocolate(Position.transform.localPosition - new Vector3(50, -50, 0), new Vector3(w, h, 0), new Vector2(distance, Distance), Vector3.up, out Created);
                                break;
                            case 1:
                                maps.CreateSpawnChocolate(Position.transform.localPosition + new Vector3(-50, 50, 0), new Vector3(w, h, 0), new Vector2(distance, Distance), Vector3.left, out Created);
                                break;
                            case 2:
                                maps.CreateSpawnChocolate(Position.transform.localPosition - new Vector3(50, -50, 0), new Vector3(w, h, 0), new Vector2(distance, Distance), Vector3.right, out Created);
                                break;
                            case 3:
                                maps.CreateSpawnChocolate(Position.transform.localPosition + new Vector3(-50, 50, 0), new Vector3(w, h, 0), new Vector2(distance, Distance), Vector3.down, out Created);
                                break;
                        }
                    }
                }
                catch { }
            });
        }
    }
    /// <summary>
    /// The two lists fill in parallel. Entry i of JellyEditMode was built from JellyTransform[i],
    /// and both are cleared together when the count changes.
    /// </summary>
    List<JellyEdit> JellyEditMode = new List<JellyEdit>();
    List<Transform> JellyTransform = new List<Transform>();
    /// <summary>
    /// Every chocolate piece currently drawn. ResetMode and the jelly-count listener destroy and
    /// clear the pieces, and DeleteChocolate removes a single one.
    /// </summary>
    public List<Transform> ChocolateShowed = new List<Transform>();

    public Transform GroupJellyMode, GroupNormalMode;
    private int bakingMode = 0;

    /// <summary>
    /// This palette also feeds UITypeDropdown in the same order, so the dropdown index selects
    /// itemCreate directly in GetSprite.
    /// </summary>
    public ItemsLoad[] itemCreate;
    public Transform ChocolateCatPrefab, ChocolateAddPrefab;
    public Transform ParrentJellyEdit;
    public Transform ParrentChocolateShower;
    public GridLayoutGroup ParrentLayout;

    [Space()]
    public Slider rowMatch;
    public Slider columnMatch;
    /// <summary>
    /// Tile layer, jagged [row][column]. DoCreate does nothing while it is null unless asked to
    /// create it.
    /// </summary>
    private int[][] arrayValue;
    /// <summary>
    /// Jelly layer with the same shape. It is only edited and shown when IsJellyMode is on and
    /// CurrentArray is not 0.
    /// </summary>
    private int[][] JellyValue;
    protected stateAction actionEditor = stateAction.None;

    [Header("Prefabs")]
    public Transform GridPrefab;
    private List<Transform> gridPrefabs;
    private bool IsJellyMode = false;
    /// <summary>
    /// 0 selects the tile layer. Any other value selects the jelly layer, but only while
    /// IsJellyMode is true.
    /// </summary>
    public int CurrentArray;

    //===================================
    public void ChangeArray()
    {
        // Switching layers only works in baking mode with jelly on. Otherwise the tile layer is
        // the only one shown.
        if (mode != GameMode.MODE_PLAY_BAKING || !IsJellyMode) return;
        if (CurrentArray == 0) CurrentArray = 1; else CurrentArray = 0;
        // The cells are rebuilt and then each one refreshes its sprite, so the grid redraws from
        // the newly chosen layer.
        DoCreate();
        for (int i = 0; i < gridPrefabs.Count; i++)
        {
            gridPrefabs[i].GetComponent<GridContents>().UpdateSprite();
        }
    }

    /// <summary>
    /// Reset Mode truoc khi chuyen mode khac
    /// </summary>
    private void ResetMode()
    {
        // The cells are rebuilt only when they could be showing the jelly layer. In every case the
        // editor ends on the tile layer with jelly off. JellyValue itself is kept, so entering
        // baking mode later reuses it.
        if (CurrentArray != 0 || IsJellyMode)
        {
            CurrentArray = 0;
            DoCreate();
            for (int i = 0; i < gridPrefabs.Count; i++)
            {
                gridPrefabs[i].GetComponent<GridContents>().UpdateSprite();
            }
        }
        else CurrentArray = 0;
        IsJellyMode = false;
        // Destroy only takes effect after the current frame, which is why the list is cleared at
        // once so nothing else touches the dying pieces.
        for (int i = 0; i < ChocolateShowed.Count; i++) Destroy(ChocolateShowed[i].gameObject);
        ChocolateShowed.Clear();
    }

    /// <summary>
    /// Returns the UI to defaults before a level is loaded. Setting a dropdown or slider value
    /// fires its listener only when the value actually changes. The sliders therefore set row and
    /// column to 9, and a jelly count returning to 0 runs ResetMode through the second jelly-count
    /// listener.
    /// </summary>
    public void ResetALL()
    {
        UIGiftCol.value = 0;
        UIGiftlist.value = 0;
        UINumberJellyMode.value = 0;
        // Setting the texts to "0" also resets the parsed fields through their listeners, because
        // "0" parses.
        UINumberOfFish.text = "0";
        UINumberOfCandyType.text = "0";
        UIPercentFish.text = "0";
        ResetMode();
        rowMatch.value = 9;
        columnMatch.value = 9;
        NumberOfLocket.value = 0;
        SpawnNumCream.text = string.Empty;
        SpawnRateCream.text = string.Empty;
        NumberCollectNumCupCake.text = string.Empty;
        NumberCollectNumCommon.text = string.Empty;
        IsHaveCommon.isOn = false;
        IsHaveCupCake.isOn = false;
        IsHaveCream.isOn = false;
        // DoCreate without true keeps the existing arrays. It returns at once if no tile layer
        // exists yet, leaving the grid empty.
        for (int i = 0; i < gridPrefabs.Count; i++)
        {
            Destroy(gridPrefabs[i].gameObject);
        }
        gridPrefabs.Clear();
        DoCreate();
    }

    /// <summary>
    /// withHeight.x is the piece's width and withHeight.y its height. Pieces pointing up or down
    /// keep that footprint and turn 0 or 180 degrees. Any other direction (left, or anything else,
    /// which falls through to -90) turns a quarter turn, so the offset swaps width and height. For
    /// example, a 100 by 200 piece pointing up at anchor cell + (-50, 50) is centred at cell + (0,
    /// -50).
    /// </summary>
    public void CreateSpawnChocolate(Vector3 position, Vector3 withHeight, Vector2 distance, Vector3 Rotation, out Transform transformCreated)
    {
        GameObject piece = Instantiate(ChocolateCatPrefab.gameObject);
        // SetParent keeps the world scale by default, so the local scale and position are reset
        // right after it.
        piece.transform.SetParent(ParrentChocolateShower);
        piece.transform.localScale = Vector3.one;
        piece.transform.localPosition = Vector3.zero;
        piece.GetComponent<RectTransform>().sizeDelta = new Vector2(withHeight.x, withHeight.y);
        // The out value is set before placement so the caller holds the same transform that is
        // added to ChocolateShowed.
        transformCreated = piece.transform;
        if (Rotation == Vector3.up)
        {
            piece.transform.localEulerAngles = Vector3.forward * 0;
            piece.transform.localPosition = position + new Vector3(withHeight.x, -withHeight.y) / 2;
        }
        else if (Rotation == Vector3.left)
        {
            piece.transform.localEulerAngles = Vector3.forward * 90f;
            piece.transform.localPosition = position + new Vector3(withHeight.y, -withHeight.x) / 2;
        }
        else if (Rotation == Vector3.down)
        {
            piece.transform.localEulerAngles = Vector3.forward * 180f;
            piece.transform.localPosition = position + new Vector3(withHeight.x, -withHeight.y) / 2;
        }
        else
        {
            piece.transform.localEulerAngles = Vector3.forward * -90f;
            piece.transform.localPosition = position + new Vector3(withHeight.y, -withHeight.x) / 2;
        }
        ChocolateShowed.Add(transformCreated);
    }

    /// <summary>
    /// Only removes the piece from the list. Destroying the object is the caller's job, as DrawItem
    /// does.
    /// </summary>
    public void DeleteChocolate(Transform transformCreated)
    {
        ChocolateShowed.Remove(transformCreated);
    }

    /// <summary>
    /// The order matters here. Listeners are registered before the sliders are set to 5, so row and
    /// column pick up the change. gridPrefabs exists before Load calls DoCreate. loadMapConfig
    /// fills the mode lists that DoEdit and Merge search later.
    /// </summary>
    void Awake()
    {
        UILevelDropdown.AddOptions(new List<string>()
        {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14"
        });
        // This local shadows the Dropdown type. It builds one option per palette item with its
        // sprite, keeping option index and itemCreate index aligned.
        List<Dropdown.OptionData> Dropdown = new List<Dropdown.OptionData>();
        for (int i = 0; i < itemCreate.Length; i++)
        {
            Dropdown.Add(new Dropdown.OptionData(itemCreate[i].IdItem.ToString(), itemCreate[i].SpriteItem));
        }
        List<string> ListGift = new List<string>();
        // Gift options are generated in nested order: "[1]", "[1,1]", "[1,1,1]", "[1,1,2]",
        // "[1,1,3]", "[1,2]" and so on. That gives 3 × (1 + 3 × (1 + 3)) = 39 options.
        for (int i = 1; i < 4; i++)
        {
            ListGift.Add(string.Format("[{0}]", i));
            for (int k = 1; k < 4; k++)
            {
                ListGift.Add(string.Format("[{0},{1}]", i, k));
                for (int t = 1; t < 4; t++)
                {
                    ListGift.Add(string.Format("[{0},{1},{2}]", i, k, t));
                }
            }
        }
        UIGiftlist.AddOptions(ListGift);
        // AddOptions has already turned each string into an option, so the list can be cleared and
        // reused.
        ListGift.Clear();
        // The same pattern with digits 1 to 8 gives 8 × (1 + 8 × (1 + 8)) = 584 column options.
        for (int i = 1; i < 9; i++)
        {
            ListGift.Add(string.Format("[{0}]", i));
            for (int k = 1; k < 9; k++)
            {
                ListGift.Add(string.Format("[{0},{1}]", i, k));
                for (int t = 1; t < 9; t++)
                {
                    ListGift.Add(string.Format("[{0},{1},{2}]", i, k, t));
                }
            }
        }
        UIGiftCol.AddOptions(ListGift);
        // The option order fixes the mode numbers used everywhere else: 0 feed, 1 gift, 2 locket
        // and 3 baking. AddPack, SaveMapConfig and the loaders all switch on these indices.
        UIGameMode.AddOptions(new List<string>()
        {
            "FEED",
            "GIFT",
            "LOCKET",
            "BAKING"
        });
        Reward.AddOptions(new List<string>()
        {
            "Common",
            "Rare",
            "Legendary"
        });
        UITypeDropdown.AddOptions(Dropdown);
        // Casting truncates the slider value, so a slider set to 7.6 gives row 7.
        rowMatch.onValueChanged.AddListener(delegate (float arg0) { row = (int)arg0; });
        columnMatch.onValueChanged.AddListener(delegate (float arg0) { column = (int)arg0; });
        UIID.onValueChanged.AddListener(delegate (string arg0) { ID = arg0; });
        // int.Parse throws on empty or non-numeric text, so the assignment is skipped and the
        // previous number stays.
        UIMove.onValueChanged.AddListener(delegate (string arg0) { Move = int.Parse(arg0); });
        UILevelDropdown.onValueChanged.AddListener(delegate (int arg0)
        {
            Level = int.Parse(UILevelDropdown.options[arg0].text);
        });
        UIHardpoint.onValueChanged.AddListener(delegate (string arg0) { hardpoint = int.Parse(arg0); });

        // Three locket panels are expected. For example, index 1 shows panels 0 and 1 and hides
        // panel 2.
        NumberOfLocket.onValueChanged.AddListener(delegate (int arg0)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i <= arg0) ParrentTypeLocket[i].gameObject.SetActive(true);
                else ParrentTypeLocket[i].gameObject.SetActive(false);
            }
        });
        // The dropdown index is the number of chocolate rows to build. The prefab's children must
        // be in this order: direction dropdown, column field, row field, type dropdown, draw
        // button.
        UINumberJellyMode.onValueChanged.AddListener(delegate (int value)
        {
            for (int i = 0; i < JellyTransform.Count; i++) Destroy(JellyTransform[i].gameObject);
            JellyTransform.Clear();
            JellyEditMode.Clear();
            for (int i = 0; i < value; i++)
            {
                GameObject Ges = Instantiate(ChocolateAddPrefab.gameObject);
                Ges.transform.SetParent(ParrentJellyEdit);
                Ges.transform.localScale = Vector3.one;
                JellyEdit edit = new JellyEdit();

                edit.Direction = Ges.transform.GetChild(0).GetComponentInChildren<Dropdown>();
                edit.Col = Ges.transform.GetChild(1).GetComponentInChildren<InputField>();
                edit.Row = Ges.transform.GetChild(2).GetComponentInChildren<InputField>();
                edit.Type = Ges.transform.GetChild(3).GetComponentInChildren<Dropdown>();
                edit.Draw = Ges.transform.GetChild(4).GetComponent<Button>();
                // The gridPrefabs list object is passed, not a copy, so DrawItem always indexes
                // the cells DoCreate built most recently.
                edit.DrawItem(gridPrefabs, this);

                JellyEditMode.Add(edit);
                JellyTransform.Add(Ges.transform);
            }
            // Pieces drawn by the old rows are removed, since their rows no longer exist.
            for (int i = 0; i < ChocolateShowed.Count; i++) Destroy(ChocolateShowed[i].gameObject);
            ChocolateShowed.Clear();
        });

        // In baking mode a jelly layer is created at the current grid size if there is none yet.
        // Only modes 0 to 2 call ResetMode, so switching into baking mode keeps the current grid
        // and pieces.
        UIGameMode.onValueChanged.AddListener(delegate (int value)
        {
            // mode takes the dropdown index. AddPack later sets it again from the same dropdown.
            mode = value;
            IsJellyMode = false;
            if (mode == GameMode.MODE_PLAY_BAKING)
            {
                // A jelly layer that already exists is kept even if the grid size has changed
                // since it was made.
                if (JellyValue == null)
                {
                    JellyValue = new int[row][];
                    for (int i = 0; i < row; i++) JellyValue[i] = new int[column];
                }
                IsJellyMode = true;
            }
            switch (value)
            {
                case 0:
                    ParrentGiftMode.gameObject.SetActive(false);
                    ParrentFeedMode.gameObject.SetActive(true);
                    ParrentBakingMode.gameObject.SetActive(false);
                    ParrentLocketMode.gameObject.SetActive(false);
                    ResetMode();
                    break;
                case 1:
                    ParrentGiftMode.gameObject.SetActive(true);
                    ParrentFeedMode.gameObject.SetActive(false);
                    ParrentBakingMode.gameObject.SetActive(false);
                    ParrentLocketMode.gameObject.SetActive(false);
                    ResetMode();
                    break;
                case 2:
                    ParrentGiftMode.gameObject.SetActive(false);
                    ParrentFeedMode.gameObject.SetActive(false);
                    ParrentBakingMode.gameObject.SetActive(false);
                    ParrentLocketMode.gameObject.SetActive(true);
                    ResetMode();
                    break;
                case 3:
                    ParrentGiftMode.gameObject.SetActive(false);
                    ParrentFeedMode.gameObject.SetActive(false);
                    ParrentBakingMode.gameObject.SetActive(true);
                    ParrentLocketMode.gameObject.SetActive(false);
                    break;
            }
        });

        UINumberOfCandyType.onValueChanged.AddListener(delegate (string arg0) { NumberOfCandyType = int.Parse(arg0); });
        UINumberOfFish.onValueChanged.AddListener(delegate (string arg0) { NumberOfFish = int.Parse(arg0); });
        UIPercentFish.onValueChanged.AddListener(delegate (string arg0) { PercentFish = int.Parse(arg0); });
        // This listener runs after the first jelly-count listener. A count of 0 turns jelly off
        // through ResetMode, and any other count turns it on.
        UINumberJellyMode.onValueChanged.AddListener(delegate (int arg0)
        {
            if (arg0 == 0) ResetMode();
            else IsJellyMode = true;
        });
        gridPrefabs = new List<Transform>();
        // Gives row and column a starting size through the slider listeners. Load may then replace
        // them with the saved level's size.
        rowMatch.value = 5;
        columnMatch.value = 5;
        loadMapConfig();
        Load();
    }

    /// <summary>
    /// Called by the loaders when a baking pack has jellies. It turns jelly on but starts on the
    /// tile layer. The loader then replaces JellyValue with the parsed data.
    /// </summary>
    private void OpenJellymode()
    {
        if (JellyValue == null)
        {
            JellyValue = new int[row][];
            for (int i = 0; i < row; i++) JellyValue[i] = new int[column];
        }
        IsJellyMode = true;
        CurrentArray = 0;
    }

    /// <summary>
    /// Starts a blank level at the current slider size. It allocates both layers through
    /// DoCreate(true) first, then resets the mode.
    /// </summary>
    public void DoNew()
    {
        // Setting the action to New leaves Add and Sub off, so GetSprite clears tile cells until
        // DoAdd or DoSub is chosen.
        actionEditor = stateAction.New;
        DoActionEditor();
        ResetMode();
    }

    /// <summary>
    /// DoAdd and DoSub only change the state. The effect comes on the next GetSprite call for a
    /// cell.
    /// </summary>
    public void DoAdd()
    {
        actionEditor = stateAction.Add;
    }

    public void DoSub()
    {
        actionEditor = stateAction.Sub;
    }

    /// <summary>
    /// Only New does work. It allocates the outer arrays with row entries, and DoCreate(true) fills
    /// every row with column zeros. For example, 9 by 9 gives 81 zero cells in each layer.
    /// </summary>
    private void DoActionEditor()
    {
        switch (actionEditor)
        {
            case MapsEditor.stateAction.Add:
                break;
            case MapsEditor.stateAction.New:
                arrayValue = new int[row][];
                JellyValue = new int[row][];
                DoCreate(true);
                break;
            case MapsEditor.stateAction.Save:
                break;
            case MapsEditor.stateAction.Sub:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// With isCreate false this only rebuilds the cells for the existing arrays. With true it also
    /// allocates every row of both layers, which requires that the outer arrays already hold row
    /// entries.
    /// </summary>
    public void DoCreate(bool isCreate = false)
    {
        if (!isCreate && arrayValue == null) return;
        // The fixed column count makes the layout wrap after each column cells. The cells are
        // therefore row-major, so cell i * column + k shows position [i][k].
        ParrentLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        ParrentLayout.constraintCount = column;
        // The front cell is removed from the list before it is destroyed, so the loop ends once
        // the list is empty.
        while (gridPrefabs.Count > 0)
        {
            Transform currentGrid = gridPrefabs[0];
            gridPrefabs.Remove(currentGrid);
            Destroy(currentGrid.gameObject);
        }
        for (int i = 0; i < row; i++)
        {
            if (isCreate)
            {
                arrayValue[i] = new int[column];
                JellyValue[i] = new int[column];
            }

            for (int k = 0; k < column; k++)
            {
                GameObject OBJ = Instantiate(GridPrefab.gameObject, this.transform.position, Quaternion.Euler(Vector3.zero));
                OBJ.transform.SetParent(ParrentLayout.transform);
                // SetParent keeps the world scale, so the scale is reset to one to undo any
                // scaling from the parent.
                OBJ.transform.localScale = Vector3.one;
                OBJ.GetComponent<GridContents>().Init(i, k, this);
                gridPrefabs.Add(OBJ.transform);
            }
        }
    }

    /// <summary>
    /// Returns the sprite a cell should show after an edit at row x, column y, and writes the edit
    /// into the active layer.
    /// </summary>
    public Sprite GetSprite(int x, int y)
    {
        switch (actionEditor)
        {
            case MapsEditor.stateAction.Add:
                try
                {
                    // The jelly layer is written only when jelly is on and CurrentArray is not 0.
                    if (CurrentArray == 0 || !IsJellyMode)
                        arrayValue[x][y] = int.Parse(itemCreate[UITypeDropdown.value].IdItem);
                    else
                        JellyValue[x][y] = int.Parse(itemCreate[UITypeDropdown.value].IdItem);
                    return itemCreate[UITypeDropdown.value].SpriteItem;
                }
                catch
                {
                    // If parsing the item id or indexing fails, 0 is stored instead and the cell
                    // shows nothing.
                    if (CurrentArray == 0 || !IsJellyMode)
                        arrayValue[x][y] = 0;
                    else
                        JellyValue[x][y] = 0;
                    return null;
                }
            case MapsEditor.stateAction.Sub:
                if (CurrentArray == 0 || !IsJellyMode)
                    arrayValue[x][y] = 0;
                else
                    JellyValue[x][y] = 0;
                return null;
            default:
                // Outside Add and Sub, a call clears the tile layer cell whatever layer is active.
                arrayValue[x][y] = 0;
                return null;
        }
    }

    /// <summary>
    /// Builds the level JSON by string concatenation. The order is HardPoint, ID, lvl, tiles, then
    /// the mode's own keys, and finally the Common object. Each mode block ends with a comma and
    /// Common always comes last, so the result has no trailing comma.
    /// </summary>
    private void AddPack()
    {
        string value = "{\"HardPoint\":" + hardpoint.ToString() + ",";
        value += "\"ID\":\"" + ID + "\",";
        value += "\"lvl\":" + Level.ToString() + ",";
        string arrayValue2 = "[";
        // Rows are written in order as arrays. For example, a 2 by 3 grid gives [[1,0,2],[0,0,3]].
        for (int i = 0; i < row; i++)
        {
            arrayValue2 += "[";
            for (int k = 0; k < column; k++)
            {
                arrayValue2 += arrayValue[i][k].ToString();
                if (k != column - 1)
                {
                    arrayValue2 += ",";
                }
            }
            arrayValue2 += "]";
            if (i != row - 1) arrayValue2 += ",";
        }
        arrayValue2 += "]";
        value += "\"tiles\":" + arrayValue2 + ",";
        switch (UIGameMode.value)
        {
            case 0:
                value += "\"NumOfFish\":" + NumberOfFish + ",";
                value += "\"FishSpawnPercent\":" + PercentFish + ",";
                break;
            case 1:
                // The option text such as "[1,2]" is inserted as is and becomes a JSON array.
                value += "\"GiftList\" : " + UIGiftlist.options[UIGiftlist.value].text + ",";
                value += "\"GiftCol\" : " + UIGiftCol.options[UIGiftCol.value].text + ",";
                break;
            case 2:
                // With NumberOfLocket.value 1, two entries are written. Entry 0 opens the list and
                // is followed by a comma, and entry 1 closes it with "],".
                for (int i = 0; i < NumberOfLocket.value + 1; i++)
                {
                    if (i == 0)
                        value += "\"LocketList\" : [";
                    value += "{\"Type\" : " + EditRange[i].Type.options[EditRange[i].Type.value].text + ",";
                    // The values come from each field's displayed Text component and are inserted
                    // unquoted, so they must already be valid JSON numbers.
                    value += "\"Col\" : " + EditRange[i].Col.textComponent.text + ",";
                    value += "\"Row\" : " + EditRange[i].Row.textComponent.text + ",";
                    value += "\"HP\" : " + EditRange[i].HP.textComponent.text + "}";
                    if (i < NumberOfLocket.value)
                    {
                        value += ",";
                    }
                    else if (i == NumberOfLocket.value)
                        value += "],";
                }
                break;
            case 3:
                // Jellies and chocolate cats are written only when the jelly count is not 0. Each
                // layer row is written the same way as the tiles.
                if (UINumberJellyMode.value != 0)
                {
                    string ArrayValueJelly = "[";
                    for (int i = 0; i < row; i++)
                    {
                        ArrayValueJelly += "[";
                        for (int k = 0; k < column; k++)
                        {
                            ArrayValueJelly += JellyValue[i][k].ToString();
                            if (k != column - 1) { ArrayValueJelly += ","; }
                        }
                        ArrayValueJelly += "]";
                        if (i != row - 1) ArrayValueJelly += ",";
                    }
                    ArrayValueJelly += "]";
                    value += "\"jellies\":" + ArrayValueJelly + ",";
                    for (int i = 0; i < JellyEditMode.Count; i++)
                    {
                        if (i == 0)
                            value += "\"ChocolateCat\" : [";
                        value += "{\"Type\" : " + JellyEditMode[i].Type.options[JellyEditMode[i].Type.value].text + ",";
                        value += "\"Col\" : " + JellyEditMode[i].Col.textComponent.text + ",";
                        value += "\"Row\" : " + JellyEditMode[i].Row.textComponent.text + ",";
                        value += "\"Direction\" : \"" + JellyEditMode[i].Direction.options[JellyEditMode[i].Direction.value].text + "\"}";
                        if (i < JellyEditMode.Count - 1)
                        {
                            value += ",";
                        }
                        else if (i == JellyEditMode.Count - 1)
                            value += "],";
                    }
                }

                //rewards
                if (IsHaveCommon.isOn)
                {
                    // NumberCollectNumCommon is inserted raw. The loaders fill it with an array
                    // text such as "[10,20]", which keeps the value a JSON array.
                    value += "\"Normal\" :{";
                    value += "\"CollectNum\" : " + NumberCollectNumCommon.text + "},";
                }
                if (IsHaveCream.isOn)
                {
                    value += "\"Cream\" :{";
                    value += "\"SpawnNum\": " + SpawnNumCream.text + ",";
                    value += "\"SpawnRate\": " + SpawnRateCream.text + "},";
                }
                if (IsHaveCupCake.isOn)
                {
                    value += "\"Cupcake\" :{";
                    value += "\"CollectNum\": " + NumberCollectNumCupCake.text + "},";
                }
                // The reward is written as a quoted string from the selected option: Common, Rare
                // or Legendary.
                value += "\"Reward\" : \"" + Reward.options[Reward.value].text + "\",";
                break;
        }
        value += "\"Common\":";
        value += "{\"GameTurn\":" + Move + ",";
        value += "\"NumOfCandyTypes\":" + NumberOfCandyType + "}}";
        // pack and mode are the outputs that Save, StartMode and SaveMapConfig read.
        pack = value;
        mode = UIGameMode.value;
    }

    public void DoPlay()
    {
        // Play needs a tile layer. Without one nothing happens.
        if (arrayValue == null || arrayValue.Length == 0) return;
        actionEditor = stateAction.None;
        AddPack();
        // Save calls AddPack again, which rebuilds the same string, so the pack stored in
        // PlayerPrefs matches the one that is played.
        Save();
        StartMode(mode, pack);
    }

    /// <summary>
    /// Looks the current ID up in the loaded config. The order is feed, gift, locket, then baking,
    /// and the first match wins. The list it came from gives the mode passed to LoadCurrent. If no
    /// list has the ID, the editor stays in its reset state.
    /// </summary>
    public void DoEdit()
    {
        if (string.IsNullOrEmpty(ID))
        {
            AppManager.ShowAlert("Thông báo", "Vui lòng nhập Map ID", null, null);
            return;
        }
        // The reset runs first so settings left from the previous level do not leak into the
        // loaded one. ResetALL does not touch ID.
        ResetALL();
        actionEditor = stateAction.None;
        object value = null;
        for (int i = 0; i < feedPack.Count; i++)
        {
            Dictionary<string, object> PackJSON = feedPack[i] as Dictionary<string, object>;
            if (PackJSON["ID"].ToString() == ID)
            {
                value = feedPack[i];
                break;
            }
        }
        if (value != null)
        {
            LoadCurrent(value as Dictionary<string, object>, 0);
            return;
        }
        for (int i = 0; i < giftPack.Count; i++)
        {
            Dictionary<string, object> PackJSON = giftPack[i] as Dictionary<string, object>;
            if (PackJSON["ID"].ToString() == ID)
            {
                value = giftPack[i];
                break;
            }
        }
        if (value != null)
        {
            LoadCurrent(value as Dictionary<string, object>, 1);
            return;
        }
        for (int i = 0; i < locketPack.Count; i++)
        {
            Dictionary<string, object> PackJSON = locketPack[i] as Dictionary<string, object>;
            if (PackJSON["ID"].ToString() == ID)
            {
                value = locketPack[i];
                break;
            }
        }
        if (value != null)
        {
            LoadCurrent(value as Dictionary<string, object>, 2);
            return;
        }
        for (int i = 0; i < bakingPack.Count; i++)
        {
            Dictionary<string, object> PackJSON = bakingPack[i] as Dictionary<string, object>;
            if (PackJSON["ID"].ToString() == ID)
            {
                value = bakingPack[i];
                break;
            }
        }
        if (value != null)
        {
            LoadCurrent(value as Dictionary<string, object>, 3);
            return;
        }
    }

    /// <summary>
    /// Looks the active layer's value up in the palette and returns the first sprite whose IdItem
    /// matches its text. A value with no matching item, such as 0 when no item has id "0", returns
    /// null.
    /// </summary>
    public Sprite UpdateSprite(int x, int y)
    {
        for (int i = 0; i < itemCreate.Length; i++)
        {
            if (CurrentArray == 0 || !IsJellyMode)
            {
                if (itemCreate[i].IdItem == arrayValue[x][y].ToString())
                    return itemCreate[i].SpriteItem;
            }
            else
            {
                if (itemCreate[i].IdItem == JellyValue[x][y].ToString())
                    return itemCreate[i].SpriteItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Fills the whole editor from a parsed level pack. Mode follows the UIGameMode indices: 0
    /// feed, 1 gift, 2 locket, 3 baking.
    /// </summary>
    public void LoadCurrent(Dictionary<string, object> pack, int Mode)
    {
        try
        {
            // This fires the mode listener first when the mode changes, so the panels, ResetMode
            // and the jelly allocation happen before any data is loaded.
            UIGameMode.value = Mode;
            // Setting the field texts fires their listeners, which parse the values into
            // hardpoint, ID, Move and the other ints.
            UIHardpoint.text = pack["HardPoint"].ToString();
            UIID.text = pack["ID"].ToString();
            // The level is matched by option text. A level missing from "1" to "14" falls back to
            // index 0.
            int indexLevel = UILevelDropdown.options.FindIndex(x => x.text == pack["lvl"].ToString());
            UILevelDropdown.value = indexLevel < 0 ? 0 : indexLevel;
            Dictionary<string, object> commonPack = pack["Common"] as Dictionary<string, object>;
            UIMove.text = commonPack["GameTurn"].ToString();
            UINumberOfCandyType.text = commonPack["NumOfCandyTypes"].ToString();
            List<object> tileRows = pack["tiles"] as List<object>;
            object[] Row = tileRows.ToArray();
            // The tile layer takes the pack's own shape. Convert.ToInt16 throws for values outside
            // -32768 to 32767.
            arrayValue = new int[Row.Length][];
            for (int i = 0; i < Row.Length; i++)
            {
                List<object> columnPack = Row[i] as List<object>;
                arrayValue[i] = new int[columnPack.Count];
                for (int k = 0; k < columnPack.Count; k++)
                {
                    arrayValue[i][k] = System.Convert.ToInt16(columnPack[k]);
                }
            }
            // row and column are set straight from the data, with column taken from the first row.
            // The sliders are not moved.
            row = Row.Length;
            column = arrayValue[0].Length;
            // DoCreate rebuilds the cells, and then each one refreshes its sprite from the new
            // tile layer.
            DoCreate();
            for (int i = 0; i < gridPrefabs.Count; i++)
            {
                gridPrefabs[i].GetComponent<GridContents>().UpdateSprite();
            }

            switch (Mode)
            {
                case 0:
                    UINumberOfFish.text = pack["NumOfFish"].ToString();
                    UIPercentFish.text = pack["FishSpawnPercent"].ToString();
                    break;
                case 1:
                    // The list is rebuilt as option text, so [1,2] becomes "[1,2]". An empty list
                    // leaves just "[", which matches nothing and selects index 0.
                    List<object> giftList = pack["GiftList"] as List<object>;
                    object[] row = giftList.ToArray();
                    string value = "[";
                    for (int i = 0; i < row.Length; i++)
                    {
                        value += row[i];
                        if (i < row.Length - 1) value += ",";
                        else value += "]";
                    }
                    int index = UIGiftlist.options.FindIndex(x => x.text == value);
                    UIGiftlist.value = index < 0 ? 0 : index;

                    giftList = pack["GiftCol"] as List<object>;
                    row = giftList.ToArray();
                    value = "[";
                    for (int i = 0; i < row.Length; i++)
                    {
                        value += row[i];
                        if (i < row.Length - 1) value += ",";
                        else value += "]";
                    }
                    index = UIGiftCol.options.FindIndex(x => x.text == value);
                    UIGiftCol.value = index < 0 ? 0 : index;
                    break;
                case 2:
                    List<object> locket = pack["LocketList"] as List<object>;
                    // The locket dropdown is matched by the count's text. Lockets beyond
                    // EditRange's length would throw.
                    int indexLocket = NumberOfLocket.options.FindIndex(x => x.text == locket.Count.ToString());
                    NumberOfLocket.value = indexLocket < 0 ? 0 : indexLocket;

                    for (int i = 0; i < locket.Count; i++)
                    {
                        Dictionary<string, object> locketPack = locket[i] as Dictionary<string, object>;

                        int indexType = EditRange[i].Type.options.FindIndex(x => x.text == locketPack["Type"].ToString());
                        EditRange[i].Type.value = indexType < 0 ? 0 : indexType;

                        EditRange[i].Col.text = locketPack["Col"].ToString();
                        EditRange[i].Row.text = locketPack["Row"].ToString();
                        EditRange[i].HP.text = locketPack["HP"].ToString();
                    }
                    break;
                case 3:
                    IsHaveCommon.isOn = false;
                    IsHaveCupCake.isOn = false;
                    IsHaveCream.isOn = false;
                    if (pack.ContainsKey("jellies"))
                    {
                        // The jelly layer is read only when "jellies" exists, and "ChocolateCat"
                        // must then be present too.
                        OpenJellymode();
                        List<object> jellyPack = pack["jellies"] as List<object>;
                        object[] Rows = jellyPack.ToArray();
                        JellyValue = new int[Rows.Length][];
                        for (int i = 0; i < Rows.Length; i++)
                        {
                            List<object> columnPack = Rows[i] as List<object>;
                            JellyValue[i] = new int[columnPack.Count];
                            for (int k = 0; k < columnPack.Count; k++)
                            {
                                JellyValue[i][k] = System.Convert.ToInt16(columnPack[k]);
                            }
                        }
                        List<object> jellyChocolate = pack["ChocolateCat"] as List<object>;
                        int chocolateCountIndex = UINumberJellyMode.options.FindIndex(x => x.text == jellyChocolate.Count.ToString());
                        // Setting the count rebuilds the chocolate rows through the jelly-count
                        // listener, so JellyEditMode already holds the rows that the loop fills.
                        UINumberJellyMode.value = chocolateCountIndex < 0 ? 0 : chocolateCountIndex;
                        for (int i = 0; i < jellyChocolate.Count; i++)
                        {
                            Dictionary<string, object> chocolateEntry = jellyChocolate[i] as Dictionary<string, object>;

                            int indexType = JellyEditMode[i].Type.options.FindIndex(x => x.text == chocolateEntry["Type"].ToString());
                            JellyEditMode[i].Type.value = indexType < 0 ? 0 : indexType;

                            JellyEditMode[i].Col.text = chocolateEntry["Col"].ToString();
                            JellyEditMode[i].Row.text = chocolateEntry["Row"].ToString();

                            int indexDire = JellyEditMode[i].Direction.options.FindIndex(x => x.text == chocolateEntry["Direction"].ToString());
                            JellyEditMode[i].Direction.value = indexDire < 0 ? 0 : indexDire;
                        }
                    }
                    if (pack.ContainsKey("Normal"))
                    {
                        IsHaveCommon.isOn = true;
                        Dictionary<string, object> normal = pack["Normal"] as Dictionary<string, object>;
                        // CollectNum is a list and is stored back as array text such as "[10,20]",
                        // which AddPack writes raw.
                        List<object> collectNums = normal["CollectNum"] as List<object>;
                        object[] Row2 = collectNums.ToArray();
                        string value2 = "[";
                        for (int i = 0; i < Row2.Length; i++)
                        {
                            value2 += Row2[i];
                            if (i < Row2.Length - 1) value2 += ",";
                            else value2 += "]";
                        }
                        NumberCollectNumCommon.text = value2;
                    }
                    if (pack.ContainsKey("Cupcake"))
                    {
                        IsHaveCupCake.isOn = true;
                        Dictionary<string, object> cupcake = pack["Cupcake"] as Dictionary<string, object>;
                        NumberCollectNumCupCake.text = cupcake["CollectNum"].ToString();
                    }
                    if (pack.ContainsKey("Cream"))
                    {
                        IsHaveCream.isOn = true;
                        Dictionary<string, object> cream = pack["Cream"] as Dictionary<string, object>;
                        SpawnNumCream.text = cream["SpawnNum"].ToString();
                        SpawnRateCream.text = cream["SpawnRate"].ToString();
                    }
                    int index2 = Reward.options.FindIndex(x => x.text == pack["Reward"].ToString());
                    Reward.value = index2 < 0 ? 0 : index2;
                    break;
                default:
                    break;
            }
        }
        catch (System.Exception ex)
        {
            // Any failure is rethrown as a plain Exception that carries only the original message.
            throw new System.Exception(ex.Message);
        }
    }

    /// <summary>
    /// Restores the level last stored by Save, using the same steps as LoadCurrent. It reads the
    /// mode from "[ModeGame]" and the JSON from "[ModeGameSave]". Nothing happens when no level has
    /// been saved.
    /// </summary>
    public void Load()
    {
        try
        {
            if (PlayerPrefs.HasKey("[ModeGameSave]"))
            {
                string Pack = PlayerPrefs.GetString("[ModeGameSave]");
                int Mode = PlayerPrefs.GetInt("[ModeGame]");
                Dictionary<string, object> pack = Json.Deserialize(Pack) as Dictionary<string, object>;
                // As in LoadCurrent, the mode goes first so its listener sets the panels before
                // the data is filled in.
                UIGameMode.value = Mode;
                UIHardpoint.text = pack["HardPoint"].ToString();
                UIID.text = pack["ID"].ToString();
                int indexLevel = UILevelDropdown.options.FindIndex(x => x.text == pack["lvl"].ToString());
                UILevelDropdown.value = indexLevel < 0 ? 0 : indexLevel;
                Dictionary<string, object> commonPack = pack["Common"] as Dictionary<string, object>;
                UIMove.text = commonPack["GameTurn"].ToString();
                UINumberOfCandyType.text = commonPack["NumOfCandyTypes"].ToString();
                List<object> tileRows = pack["tiles"] as List<object>;
                object[] Row = tileRows.ToArray();
                arrayValue = new int[Row.Length][];
                for (int i = 0; i < Row.Length; i++)
                {
                    List<object> columnPack = Row[i] as List<object>;
                    arrayValue[i] = new int[columnPack.Count];
                    for (int k = 0; k < columnPack.Count; k++)
                    {
                        arrayValue[i][k] = System.Convert.ToInt16(columnPack[k]);
                    }
                }
                row = Row.Length;
                column = arrayValue[0].Length;
                // The grid is rebuilt at the saved size and then refreshed from the parsed tile
                // layer.
                DoCreate();
                for (int i = 0; i < gridPrefabs.Count; i++)
                {
                    gridPrefabs[i].GetComponent<GridContents>().UpdateSprite();
                }

                switch (Mode)
                {
                    case 0:
                        UINumberOfFish.text = pack["NumOfFish"].ToString();
                        UIPercentFish.text = pack["FishSpawnPercent"].ToString();
                        break;
                    case 1:
                        List<object> giftList = pack["GiftList"] as List<object>;
                        object[] row = giftList.ToArray();
                        string value = "[";
                        for (int i = 0; i < row.Length; i++)
                        {
                            value += row[i];
                            if (i < row.Length - 1) value += ",";
                            else value += "]";
                        }
                        int index = UIGiftlist.options.FindIndex(x => x.text == value);
                        UIGiftlist.value = index < 0 ? 0 : index;

                        giftList = pack["GiftCol"] as List<object>;
                        row = giftList.ToArray();
                        value = "[";
                        for (int i = 0; i < row.Length; i++)
                        {
                            value += row[i];
                            if (i < row.Length - 1) value += ",";
                            else value += "]";
                        }
                        index = UIGiftCol.options.FindIndex(x => x.text == value);
                        UIGiftCol.value = index < 0 ? 0 : index;
                        break;
                    case 2:
                        List<object> locket = pack["LocketList"] as List<object>;
                        int indexLocket = NumberOfLocket.options.FindIndex(x => x.text == locket.Count.ToString());
                        NumberOfLocket.value = indexLocket < 0 ? 0 : indexLocket;

                        for (int i = 0; i < locket.Count; i++)
                        {
                            Dictionary<string, object> locketPack = locket[i] as Dictionary<string, object>;

                            int indexType = EditRange[i].Type.options.FindIndex(x => x.text == locketPack["Type"].ToString());
                            EditRange[i].Type.value = indexType < 0 ? 0 : indexType;

                            EditRange[i].Col.text = locketPack["Col"].ToString();
                            EditRange[i].Row.text = locketPack["Row"].ToString();
                            EditRange[i].HP.text = locketPack["HP"].ToString();
                        }
                        break;
                    case 3:
                        IsHaveCommon.isOn = false;
                        IsHaveCupCake.isOn = false;
                        IsHaveCream.isOn = false;
                        if (pack.ContainsKey("jellies"))
                        {
                            // Jelly is turned on before the saved layer replaces the one the mode
                            // listener may have allocated.
                            OpenJellymode();
                            List<object> jellyPack = pack["jellies"] as List<object>;
                            object[] Rows = jellyPack.ToArray();
                            JellyValue = new int[Rows.Length][];
                            for (int i = 0; i < Rows.Length; i++)
                            {
                                List<object> columnPack = Rows[i] as List<object>;
                                JellyValue[i] = new int[columnPack.Count];
                                for (int k = 0; k < columnPack.Count; k++)
                                {
                                    JellyValue[i][k] = System.Convert.ToInt16(columnPack[k]);
                                }
                            }
                            List<object> jellyChocolate = pack["ChocolateCat"] as List<object>;
                            int chocolateCountIndex = UINumberJellyMode.options.FindIndex(x => x.text == jellyChocolate.Count.ToString());
                            UINumberJellyMode.value = chocolateCountIndex < 0 ? 0 : chocolateCountIndex;
                            for (int i = 0; i < jellyChocolate.Count; i++)
                            {
                                Dictionary<string, object> chocolateEntry = jellyChocolate[i] as Dictionary<string, object>;

                                int indexType = JellyEditMode[i].Type.options.FindIndex(x => x.text == chocolateEntry["Type"].ToString());
                                JellyEditMode[i].Type.value = indexType < 0 ? 0 : indexType;

                                JellyEditMode[i].Col.text = chocolateEntry["Col"].ToString();
                                JellyEditMode[i].Row.text = chocolateEntry["Row"].ToString();

                                int indexDire = JellyEditMode[i].Direction.options.FindIndex(x => x.text == chocolateEntry["Direction"].ToString());
                                JellyEditMode[i].Direction.value = indexDire < 0 ? 0 : indexDire;
                            }
                        }
                        if (pack.ContainsKey("Normal"))
                        {
                            IsHaveCommon.isOn = true;
                            Dictionary<string, object> normal = pack["Normal"] as Dictionary<string, object>;
                            List<object> collectNums = normal["CollectNum"] as List<object>;
                            object[] Row2 = collectNums.ToArray();
                            string value2 = "[";
                            for (int i = 0; i < Row2.Length; i++)
                            {
                                value2 += Row2[i];
                                if (i < Row2.Length - 1) value2 += ",";
                                else value2 += "]";
                            }
                            NumberCollectNumCommon.text = value2;                           
                        }
                        if (pack.ContainsKey("Cupcake"))
                        {
                            IsHaveCupCake.isOn = true;
                            Dictionary<string, object> cupcake = pack["Cupcake"] as Dictionary<string, object>;
                            NumberCollectNumCupCake.text = cupcake["CollectNum"].ToString();
                        }
                        if (pack.ContainsKey("Cream"))
                        {
                            IsHaveCream.isOn = true;
                            Dictionary<string, object> cream = pack["Cream"] as Dictionary<string, object>;
                            SpawnNumCream.text = cream["SpawnNum"].ToString();
                            SpawnRateCream.text = cream["SpawnRate"].ToString();
                        }
                        int index2 = Reward.options.FindIndex(x => x.text == pack["Reward"].ToString());
                        Reward.value = index2 < 0 ? 0 : index2;
                        break;
                    default:
                        break;
                }
            }
        }
        catch (System.Exception ex)
        {
            throw new System.Exception(ex.Message);
        }
    }

    /// <summary>
    /// A map.json in GameUtils.SavePath takes priority over the bundled "datasA/map" resource.
    /// Because SaveMapConfig writes that file, later runs read the merged config. The five
    /// top-level keys must all exist, or the indexer throws.
    /// </summary>
    private void loadMapConfig()
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (File.Exists(GameUtils.SavePath + "/map.json"))
        {
            string json = ReadFromJsonFile(GameUtils.SavePath + "/map.json");
            result = Json.Deserialize(json) as Dictionary<string, object>;
        }
        else
        {
            TextAsset Text = Resources.Load("datasA/map") as TextAsset;
            result = Json.Deserialize(Text.text) as Dictionary<string, object>;
        }
        giftPack = result["gift"] as List<object>;
        feedPack = result["feed"] as List<object>;
        locketPack = result["locket"] as List<object>;
        bakingPack = result["baking"] as List<object>;
        tutorialPack = result["tutorial"];
    }

    /// <summary>
    /// The per-mode level lists as parsed by MiniJSON. SaveMapConfig edits them in place and writes
    /// them back together with tutorialPack.
    /// </summary>
    private List<object> giftPack;
    private List<object> feedPack;
    private List<object> locketPack;
    private List<object> bakingPack;
    private object tutorialPack;
    /// <summary>
    /// The mode index and JSON of the current level, set by AddPack or read back from PlayerPrefs
    /// in Merge.
    /// </summary>
    private int mode;
    public string pack;

    /// <summary>
    /// Adds pack to the list for its mode and rewrites map.json with all five sections.
    /// </summary>
    private void SaveMapConfig()
    {
        try
        {
            // pack is parsed into a new object, so the list gains a parsed level rather than a
            // string.
            object newLevel = MiniJSON.Json.Deserialize(pack);
            switch (mode)
            {
                // Cases 1 to 3 repeat this logic on their own lists. If a stored level has the
                // same ID, the user is asked to confirm. Confirming removes the old entry, appends
                // the new one at the end and writes the file. The method returns either way, so
                // the shared write below is skipped.
                case 0:
                    if (feedPack.Contains(newLevel))
                    {
                        AppManager.ShowAlert("Thông Báo", "Map này đã lưu!", null, null);
                        return;
                    }
                    foreach (var item in feedPack)
                    {
                        Dictionary<string, object> dic = item as Dictionary<string, object>;
                        var i = newLevel as Dictionary<string, object>;
                        if (dic["ID"].ToString() == i["ID"].ToString())
                        {
                            AppManager.ShowAlert("Thông Báo", "Map ID này đã tồn tại! Bạn có muốn lưu đè vào Map cũ!", () =>
                             {
                                 feedPack.Remove(dic);
                                 feedPack.Add(newLevel);
                                 Dictionary<string, object> obj = new Dictionary<string, object>();
                                 obj.Add("tutorial", tutorialPack);
                                 obj.Add("gift", giftPack);
                                 obj.Add("feed", feedPack);
                                 obj.Add("locket", locketPack);
                                 obj.Add("baking", bakingPack);
                                 WriteToJsonFile(GameUtils.SavePath + "/map.json", obj);
                                 AppManager.ShowAlert("Thông Báo", "Merge Completed", null, null);
                             }, null);
                            return;
                        }
                    }
                    // A new ID is appended, and execution falls through to the shared write below.
                    feedPack.Add(newLevel);
                    break;
                case 1:
                    if (giftPack.Contains(newLevel))
                    {
                        AppManager.ShowAlert("Thông Báo", "Map này đã lưu!", null, null);
                        return;
                    }
                    foreach (var item in giftPack)
                    {
                        Dictionary<string, object> dic = item as Dictionary<string, object>;
                        var i = newLevel as Dictionary<string, object>;
                        if (dic["ID"].ToString() == i["ID"].ToString())
                        {
                            AppManager.ShowAlert("Thông Báo", "Map ID này đã tồn tại! Bạn có muốn lưu đè vào Map cũ!", () =>
                            {
                                giftPack.Remove(dic);
                                giftPack.Add(newLevel);
                                Dictionary<string, object> obj = new Dictionary<string, object>();
                                obj.Add("tutorial", tutorialPack);
                                obj.Add("gift", giftPack);
                                obj.Add("feed", feedPack);
                                obj.Add("locket", locketPack);
                                obj.Add("baking", bakingPack);
                                WriteToJsonFile(GameUtils.SavePath + "/map.json", obj);
                                AppManager.ShowAlert("Thông Báo", "Merge Completed", null, null);
                            }, null);
                            return;
                        }
                    }
                    giftPack.Add(newLevel);
                    break;
                case 2:
                    if (locketPack.Contains(newLevel))
                    {
                        AppManager.ShowAlert("Thông Báo", "Map này đã lưu!", null, null);
                        return;
                    }
                    foreach (var item in locketPack)
                    {
                        Dictionary<string, object> dic = item as Dictionary<string, object>;
                        var i = newLevel as Dictionary<string, object>;
                        if (dic["ID"].ToString() == i["ID"].ToString())
                        {
                            AppManager.ShowAlert("Thông Báo", "Map ID này đã tồn tại! Bạn có muốn lưu đè vào Map cũ!", () =>
                            {
                                locketPack.Remove(dic);
                                locketPack.Add(newLevel);
                                Dictionary<string, object> obj = new Dictionary<string, object>();
                                obj.Add("tutorial", tutorialPack);
                                obj.Add("gift", giftPack);
                                obj.Add("feed", feedPack);
                                obj.Add("locket", locketPack);
                                obj.Add("baking", bakingPack);
                                WriteToJsonFile(GameUtils.SavePath + "/map.json", obj);
                                AppManager.ShowAlert("Thông Báo", "Merge Completed", null, null);
                            }, null);
                            return;
                        }
                    }
                    locketPack.Add(newLevel);
                    break;
                case 3:
                    if (bakingPack.Contains(newLevel))
                    {
                        AppManager.ShowAlert("Thông Báo", "Map này đã lưu!", null, null);
                        return;
                    }
                    foreach (var item in bakingPack)
                    {
                        Dictionary<string, object> dic = item as Dictionary<string, object>;
                        var i = newLevel as Dictionary<string, object>;
                        if (dic["ID"].ToString() == i["ID"].ToString())
                        {
                            AppManager.ShowAlert("Thông Báo", "Map ID này đã tồn tại! Bạn có muốn lưu đè vào Map cũ!", () =>
                            {
                                bakingPack.Remove(dic);
                                bakingPack.Add(newLevel);
                                Dictionary<string, object> obj = new Dictionary<string, object>();
                                obj.Add("tutorial", tutorialPack);
                                obj.Add("gift", giftPack);
                                obj.Add("feed", feedPack);
                                obj.Add("locket", locketPack);
                                obj.Add("baking", bakingPack);
                                WriteToJsonFile(GameUtils.SavePath + "/map.json", obj);
                                AppManager.ShowAlert("Thông Báo", "Merge Completed", null, null);
                            }, null);
                            return;
                        }
                    }
                    bakingPack.Add(newLevel);
                    break;
                default:
                    break;
            }
            // The file is rebuilt from all five sections, so levels of the other modes are written
            // back unchanged.
            Dictionary<string, object> mapFile = new Dictionary<string, object>();
            mapFile.Add("tutorial", tutorialPack);
            mapFile.Add("gift", giftPack);
            mapFile.Add("feed", feedPack);
            mapFile.Add("locket", locketPack);
            mapFile.Add("baking", bakingPack);
            WriteToJsonFile(GameUtils.SavePath + "/map.json", mapFile);
            AppManager.ShowAlert("Thông Báo", "Merge Completed", null, null);
        }
        catch
        {
            // An exception here, such as a pack without "ID", only shows a failure alert.
            AppManager.ShowAlert("Thông Báo", "Merge Failed", null, null);
        }
    }

    public void WriteToJsonFile(string filePath, object objectToWrite)
    {
        // The whole object graph is serialized, and File.WriteAllText replaces any existing file.
        string json = MiniJSON.Json.Serialize(objectToWrite);
        File.WriteAllText(filePath, json);
    }

    public string ReadFromJsonFile(string filePath)
    {
        string json = string.Empty;
        // Reads the entire file. The using block closes the reader even when reading throws.
        using (StreamReader reader = new StreamReader(filePath))
        {
            json = reader.ReadToEnd();
        }
        return json;
    }

    /// <summary>
    /// Rebuilds the pack from the current UI and stores it with its mode. Load and Merge read these
    /// two keys.
    /// </summary>
    public void Save()
    {
        AddPack();
        PlayerPrefs.SetInt("[ModeGame]", mode);
        PlayerPrefs.SetString("[ModeGameSave]", pack);
    }

    /// <summary>
    /// Merges the last saved pack from PlayerPrefs, not the current UI, so edits made since the
    /// last Save are left out. The merge runs only after the user confirms.
    /// </summary>
    public void Merge()
    {
        actionEditor = stateAction.None;
        AppManager.ShowAlert("Thông báo", "Hãy chắc chắn rằng bạn đã bấm Save trước khi merge? Bấm OK Khi bạn Saved!", () =>
        {
            // pack and mode are overwritten with the saved values before SaveMapConfig reads them.
            pack = PlayerPrefs.GetString("[ModeGameSave]");
            mode = PlayerPrefs.GetInt("[ModeGame]");
            SaveMapConfig();
        }, null);
    }

    /// <summary>
    /// The local pack shadows the field and holds the parsed level. When isUpdatePlayMap is true
    /// (DoPlay uses the default), the level's ID is passed to InsertMapPlay. The level is then set
    /// up, the music paused and the "State_Game" scene loaded.
    /// </summary>
    private void StartMode(int mode, string packstr, bool isUpdatePlayMap = true)
    {
        Dictionary<string, object> pack = MiniJSON.Json.Deserialize(packstr) as Dictionary<string, object>;
        // set up config here
        GameModel.Instance.setUpMode(mode, pack);
        if (isUpdatePlayMap)
        {
            GameModel.Instance.InsertMapPlay(pack["ID"].ToString());
        }
        Singleton<SoundController>.Instance.pauseBackgroundMusic();
        Singleton<NewLoadingScreenBehaviour>.Instance.LoadScene("State_Game");
    }
}
