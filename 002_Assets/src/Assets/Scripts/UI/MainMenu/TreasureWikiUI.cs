/*
 * Shows the full treasure catalog as a grid of columns of three slots, marking each entry the
 * player owns. OnEnable caches the catalog and the box-expansion unlock row, reads the player's
 * treasure list, fills the owned and max labels, and starts RefreshTreasureBox. That coroutine
 * grows the column array, instantiates any missing columns one per frame, asks the grid to
 * reposition, and then fills every slot. OpenTreasureItemInfoUI is a click handler that opens an
 * info popup for the icon whose button was pressed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class TreasureWikiUI : MonoBehaviour
{
    [SerializeField]
    private TreasureBoxColumn TreasureBoxColumnPrefab;

    [SerializeField]
    private TreasureBoxColumn[] TreasureBoxColumns = new TreasureBoxColumn[0];

    [SerializeField]
    private UILabel TreasureMaxLabel;

    [SerializeField]
    private UILabel TreasureOwnedLabel;

    /// <summary>
    /// Catalog rows, fetched on the first enable and reused afterwards. Entries are cast to
    /// TreasureData when read.
    /// </summary>
    IList<object> AllTreasureData;

    /// <summary>
    /// Replaced on every enable from the player data. `as` yields null if the stored value is not a
    /// List&lt;Treasure&gt;.
    /// </summary>
    List<Treasure> MyTreasures = new List<Treasure>();

    UnlockData expandTreasureBoxData;
    ushort expandTreasureBoxDataId = 4;
    UIGrid grid;

    /// <summary>
    /// Slots per column. The column count, the column index and the slot index are all derived from
    /// it.
    /// </summary>
    int boxPerColumn = 3;

    void OnEnable()
    {
        // GetComponentInChildren searches this object and its children, and it runs again on every
        // enable.
        grid = this.GetComponentInChildren<UIGrid>();

        if (expandTreasureBoxData == null)
        {
            expandTreasureBoxData = DataTableManager.GetData(EnumDataTables.Unlock, expandTreasureBoxDataId) as UnlockData;
        }

        if (AllTreasureData == null)
        {
            AllTreasureData = DataTableManager.GetAllDataOfOneType(EnumDataTables.Treasure); //Get treasure catalog
        }

        MyTreasures = UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Treasures") as List<Treasure>;
        TreasureOwnedLabel.text = MyTreasures.Count.ToString();
        // The max label comes from UnlockBoxs on Unlock row 4, not from GameManager's
        // TreasureBoxCapacity.
        TreasureMaxLabel.text = expandTreasureBoxData.UnlockBoxs.ToString();

        // Runs on every enable. Columns built earlier stay in the array and are reused, so only
        // missing ones are instantiated. Unity stops the coroutine if the object is deactivated
        // mid-run.
        StartCoroutine(RefreshTreasureBox());
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Expects the pressed button to be a child of a TreasureIconUI. If the parent has none, the
    /// handler returns without showing anything.
    /// </summary>
    public void OpenTreasureItemInfoUI()
    {
        TreasureIconUI treasureIcon = null;
        if (UIButton.current.transform.parent != null)
        {
            treasureIcon = UIButton.current.transform.parent.GetComponent<TreasureIconUI>();
            if (treasureIcon == null)
            {
                return;
            }
        }
        Treasure t_Data = treasureIcon.ParentComponent.CurrentTreasureData;
      

        int quality = t_Data.Rare;
        string TreasureName = DataTableManager.GetString(t_Data.TreasureNAME);
        string Description = DataTableManager.GetString(t_Data.Skill.SkillInfo);

        // Captions for the popup's two buttons come from the string table; both callbacks are
        // passed as null.
        string BtnStr = DataTableManager.GetString(5068);
        string CancelStr = DataTableManager.GetString(5067);

        SharedMsgUI.Instance.ShowTreasureInfo(t_Data.Icon, quality, TreasureName, Description, BtnStr, CancelStr, null, null);
    }

    /// <summary>
    /// Column count is the ceiling of items / 3. With 7 items, 7 % 3 = 1, so 7 / 3 + 1 = 3 columns;
    /// with 6 items it is exactly 2.
    /// </summary>
    System.Collections.IEnumerator RefreshTreasureBox()
    {
        int columnNumber = 0;
        if (AllTreasureData.Count % boxPerColumn == 0)
        {
            columnNumber = AllTreasureData.Count / boxPerColumn;
        }
        else
        {
            columnNumber = (AllTreasureData.Count / boxPerColumn) + 1;
        }

        // instantiate treasure storage rows
        Array.Resize(ref TreasureBoxColumns, columnNumber);

        // Without a prefab no columns are created, so the fill loop below depends on columns
        // already in the array.
        if(TreasureBoxColumnPrefab != null)
        {
            for (int i = 0; i < TreasureBoxColumns.Length; i++)
            {
                if (TreasureBoxColumns[i] == null)
                {
                    TreasureBoxColumns[i] = GameObject.Instantiate(TreasureBoxColumnPrefab) as TreasureBoxColumn;
                    TreasureBoxColumns[i].transform.parent = grid.transform;
                    TreasureBoxColumns[i].transform.localScale = TreasureBoxColumnPrefab.transform.localScale;
                    grid.AddChild(TreasureBoxColumns[i].transform);
                    TreasureBoxColumns[i].gameObject.SetActive(true);
                }
                // Yields once per column, including columns that already existed, which spreads
                // the instantiation over several frames.
                yield return null;
            }
            if (grid)
            {
                // repositionNow tells UIGrid to lay out its children again, including the newly
                // added columns.
                grid.repositionNow = true; 
            }
        }
      
        // 建立寶箱列表
        int dataIndex = 0;
        while(dataIndex < AllTreasureData.Count)
        {
            // Item i goes to column i / 3, slot i % 3; index 7 lands in column 2, slot 1.
            int columnIndex = dataIndex / boxPerColumn;
            int itemIndex = dataIndex % boxPerColumn;

            ushort currentID = ((TreasureData)AllTreasureData[dataIndex]).ID;
            // Linear search of the player's list for each catalog entry.
            Treasure ownedTreasure = MyTreasures.Find(treasure => treasure.ID == currentID);
            // Each slot shows a new level-1 Treasure built from the catalog id. The owned treasure
            // is used only for the owned flag.
            Treasure treasureInfo = new Treasure(currentID, 1);

            TreasureBoxColumns[columnIndex].TreasureItems[itemIndex].SetTreasureData(treasureInfo, ownedTreasure != null);

            dataIndex++;
        }
    }
}
