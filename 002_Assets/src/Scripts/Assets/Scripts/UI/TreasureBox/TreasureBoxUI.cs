/*
 * Shows the player's owned treasures in a grid of columns holding three slots each, marks the
 * equipped ones as in use, and opens an info dialog whose buttons depend on the control mode: sell
 * in manage mode, equip into a slot group in select mode, or hand the treasure to the upgrade
 * screen in upgrade mode. Enabling collects the equipped treasures and refreshes, and disabling
 * clears that list. A refresh reads the treasure list from player data, updates the count labels,
 * then runs a coroutine that grows the column array and fills the slots. The clicked and selected
 * treasures live in static fields shared by every instance.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Button_Commands;
using System.Collections.Generic;
using System.Linq;

public class TreasureBoxUI : MonoBehaviour
{
    public enum ControlType
    {
        ManageType,
        UpgradeType,
        SelectType
    }
    /// <summary>
    /// Decides which callbacks OpenTreasureItemInfoUI passes to the info dialog; it is ManageType
    /// until a set method is called.
    /// </summary>
    ControlType mControlType;

    [SerializeField]
    TreasureBoxColumn[] TreasureBoxColumns = new TreasureBoxColumn[] { };
    [SerializeField]
    TreasureBoxColumn TreasureBoxColumnPrefab;
    [SerializeField]
    UILabel TreasureMaxLabel;
    [SerializeField]
    UILabel TreasureOwnedLabel;

    List<Treasure> MyTreasures = new List<Treasure>();
    UIGrid grid;

    /// <summary>
    /// Slot and column positions in refreshTreasureBoxAsync are derived from this, so each column
    /// prefab needs at least this many TreasureItems, since slot indexes run from 0 to boxPerColumn
    /// - 1.
    /// </summary>
    int boxPerColumn = 3;

    /// <summary>
    /// Tag of the button that switched to select mode; SelectCallback maps it to an equip slot.
    /// </summary>
    string treasureUISelectButtonTag = string.Empty;

    /// <summary>
    /// Equipped treasures gathered on enable and matched by ID during the fill, so the matching
    /// slots show as in use.
    /// </summary>
    List<Treasure> CurrentInUseTreasures = new List<Treasure>();

    /// <summary>
    /// Set when a dialog opens so the sell, select and upgrade callbacks, which take no arguments,
    /// know which treasure was clicked.
    /// </summary>
    static Treasure currentClickedTreasure = null;
    static Treasure m_currentSelectedTreasure = null;
    public static Treasure CurrentSelectedTreasure {
        get
        {
            return m_currentSelectedTreasure;
        }
    }

    void OnEnable()
    {
        grid = this.GetComponentInChildren<UIGrid>();
        checkInUseTreasures();
        RefreshTreasureBox();
        // Cleared so no selection from an earlier visit is reported through
        // CurrentSelectedTreasure.
        m_currentSelectedTreasure = null;
    }

    void OnDisable()
    {
        // Clearing here keeps checkInUseTreasures, which only adds, from collecting duplicates
        // over repeated enables.
        CurrentInUseTreasures.Clear();
    }
    
	// Use this for initialization
	void Start () {
        UnitySingleton<GameManager>.Instance.WatchingValue("TreasureBoxCapacity", BoxCapacityChange);
	}

    /// <summary>
    /// Runs when the watched capacity value changes; it reuses the in-use list from the last enable
    /// rather than rebuilding it.
    /// </summary>
    private void BoxCapacityChange(object obj)
    {
        grid = this.GetComponentInChildren<UIGrid>();
        MyTreasures = UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Treasures") as List<Treasure>;
        RefreshTreasureBox();
        m_currentSelectedTreasure = null;
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetControlTypeToManage()
    {
        mControlType = ControlType.ManageType;
    }

    public void SetControlTypeToSelect()
    {
        mControlType = ControlType.SelectType;
        // Must be called from a button click, since it reads the tag of the button currently being
        // processed.
        treasureUISelectButtonTag = UIButton.current.tag;
    }

    public void SetControlTypeToUpgradeSelect()
    {
        mControlType = ControlType.UpgradeType;
    }

    /// <summary>
    /// Finds the TreasureIconUI on the parent of the clicked button and stops if that parent has
    /// none. In-use treasures get the same dialog as free ones in manage and upgrade mode, but in
    /// select mode the dialog gets no callbacks, so an equipped treasure cannot be chosen again
    /// from here.
    /// </summary>
    public void OpenTreasureItemInfoUI()
    {
        TreasureIconUI treasureIconUI = null;
        if (UIButton.current.transform.parent != null)
        {
            treasureIconUI = UIButton.current.transform.parent.GetComponent<TreasureIconUI>();
            if (treasureIconUI == null)
                return;
        }

        var currentTreasureData = treasureIconUI.ParentComponent.CurrentTreasureData;
        var rare = currentTreasureData.Rare;
        var name = DataTableManager.GetString(currentTreasureData.TreasureNAME);
        var info = DataTableManager.GetString(currentTreasureData.Skill.SkillInfo);
        currentClickedTreasure = currentTreasureData;
        var sellLabel = DataTableManager.GetString(5387);
        var selectLabel = DataTableManager.GetString(5375);
        var cancelLabel = DataTableManager.GetString(5067);
        if (!treasureIconUI.ParentComponent.IsInUse)
        {
            switch (mControlType)
            {
                case ControlType.ManageType:
                    SharedMsgUI.Instance.ShowTreasureInfo(
                        currentTreasureData.Icon,
                        rare,
                        name,
                        info,
                        sellLabel,
                        cancelLabel,
                        new EventDelegate.Callback(SellCallback),
                        new EventDelegate.Callback(CancelCallback)
                        );
                    break;
                case ControlType.SelectType:
                    SharedMsgUI.Instance.ShowTreasureInfo(
                        currentTreasureData.Icon,
                        rare,
                        name,
                        info,
                        selectLabel,
                        cancelLabel,
                        new EventDelegate.Callback(SelectCallback),
                        new EventDelegate.Callback(CancelCallback)
                        );
                    break;
                case ControlType.UpgradeType:
                    SharedMsgUI.Instance.ShowTreasureInfo(
                        currentTreasureData.Icon,
                        rare,
                        name,
                        info,
                        selectLabel,
                        cancelLabel,
                        new EventDelegate.Callback(UpgradeSelectionCallback),
                        new EventDelegate.Callback(CancelCallback)
                        );
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (mControlType)
            {
                case ControlType.ManageType:
                    SharedMsgUI.Instance.ShowTreasureInfo(
                        currentTreasureData.Icon,
                        rare,
                        name,
                        info,
                        sellLabel,
                        cancelLabel,
                        new EventDelegate.Callback(SellCallback),
                        new EventDelegate.Callback(CancelCallback)
                        );
                    break;
                case ControlType.SelectType:
                    SharedMsgUI.Instance.ShowTreasureInfo(
                        currentTreasureData.Icon,
                        rare,
                        name,
                        info,
                        selectLabel,
                        cancelLabel,
                        null,
                        null
                        );
                    break;
                case ControlType.UpgradeType:
                    SharedMsgUI.Instance.ShowTreasureInfo(
                        currentTreasureData.Icon,
                        rare,
                        name,
                        info,
                        selectLabel,
                        cancelLabel,
                        new EventDelegate.Callback(UpgradeSelectionCallback),
                        new EventDelegate.Callback(CancelCallback)
                        );
                    break;
                default:
                    break;
            }
        }
    }

    public void ExpandTreasureBox()
    {
        var command = new CheckExpandTreasureBoxCmd();
        command.Do();
    }

    void SellCallback()
    {
        ICommand cmd = new CheckSellTreasureCmd(currentClickedTreasure);
        cmd.Do();
    }

    void CancelCallback()
    {
        m_currentSelectedTreasure = null;
    }

    /// <summary>
    /// Equips the clicked treasure: the box is hidden, the treasure panel is refreshed for the
    /// originating tag, and tags group1, group2 and group3 map to equip slots 0, 1 and 2; any other
    /// tag only refreshes the panel.
    /// </summary>
    void SelectCallback()
    {
        gameObject.SetActive(false);
        m_currentSelectedTreasure = currentClickedTreasure;
        var treasureUI = UnitySingleton<UIManager>.Instance.TreasureUI.GetComponent<TreasureUI>();
        treasureUI.RefreshPanel(treasureUISelectButtonTag, m_currentSelectedTreasure);
        switch (treasureUISelectButtonTag)
        {
            case "group1":
                UnitySingleton<GameManager>.Instance.SetEquipedTreasure(0, m_currentSelectedTreasure.ID);
                break;
            case "group2":
                UnitySingleton<GameManager>.Instance.SetEquipedTreasure(1, m_currentSelectedTreasure.ID);
                break;
            case "group3":
                UnitySingleton<GameManager>.Instance.SetEquipedTreasure(2, m_currentSelectedTreasure.ID);
                break;
        }
    }

    /// <summary>
    /// Passes the clicked treasure to the upgrade screen's icon and closes the box; nothing is
    /// equipped.
    /// </summary>
    void UpgradeSelectionCallback()
    {
        gameObject.SetActive(false);
        m_currentSelectedTreasure = currentClickedTreasure;
        var UpgradeUI = UnitySingleton<UIManager>.Instance.TreasureUpgradeUI.GetComponent<TreasureUpgradeUI>();
        UpgradeUI.RefreshIconUI(m_currentSelectedTreasure);
    }

    /// <summary>
    /// The count and capacity labels update at once, while the slots are filled over the following
    /// frames by the coroutine.
    /// </summary>
    public void RefreshTreasureBox()
    {
        MyTreasures = UnitySingleton<GameManager>.Instance.GetPlayerDataValue("Treasures") as List<Treasure>;
        TreasureOwnedLabel.text = MyTreasures.Count.ToString();
        TreasureMaxLabel.text = UnitySingleton<GameManager>.Instance.TreasureBoxCapacity.ToString();
        StartCoroutine(refreshTreasureBoxAsync());
    }

    /// <summary>
    /// The column count is the larger of the columns needed for the owned treasures and for the box
    /// capacity, both rounded up. Example: 7 treasures need 7 / 3 = 2 plus 1 for the remainder, so
    /// 3 columns; capacity 10 gives 3 plus 1, so 4 columns, and the array is resized to 4 with the
    /// last column left empty.
    /// </summary>
    IEnumerator refreshTreasureBoxAsync()
    {
        int columnNumber = 0;
        if (MyTreasures.Count % boxPerColumn == 0)
        {
            columnNumber = MyTreasures.Count / boxPerColumn;
        }
        else
        {
            columnNumber = MyTreasures.Count / boxPerColumn + 1;
        }
        var minColumnNumber = UnitySingleton<GameManager>.Instance.TreasureBoxCapacity / boxPerColumn;
        if (UnitySingleton<GameManager>.Instance.TreasureBoxCapacity % boxPerColumn > 0)
            minColumnNumber++;
        // Array.Resize keeps the existing column references and leaves new entries null, which the
        // loop below fills from the prefab.
        System.Array.Resize<TreasureBoxColumn>(ref TreasureBoxColumns, Mathf.Max(columnNumber, minColumnNumber));
        //Resize Columns
        if (TreasureBoxColumnPrefab != null)
        {
            for (int columnIndex = 0; columnIndex < TreasureBoxColumns.Length; columnIndex++)
            {
                // New columns are created under the grid and activated; existing ones are reset so
                // slots from a previous fill keep no stale data or in-use marks. The loop yields
                // once per column, spreading the work across frames.
                if (TreasureBoxColumns[columnIndex] == null)
                {
                    TreasureBoxColumns[columnIndex] = Instantiate(TreasureBoxColumnPrefab) as TreasureBoxColumn;
                    TreasureBoxColumns[columnIndex].transform.parent = grid.transform;
                    TreasureBoxColumns[columnIndex].transform.localScale = TreasureBoxColumnPrefab.transform.localScale;
                    grid.AddChild(TreasureBoxColumns[columnIndex].transform);
                    TreasureBoxColumns[columnIndex].gameObject.SetActive(true);
                }
                else
                {
                    TreasureBoxColumns[columnIndex].ResetAllItemsUI();
                }
                yield return null;
            }

            if (grid)
            {
                grid.repositionNow = true;
            }
        }

        for (int dataIndex = 0; dataIndex < MyTreasures.Count; dataIndex++)
        {
            // Treasure n lands in column n / 3, slot n % 3; for example treasure 4 goes to column
            // 1, slot 1.
            var columnIndex = dataIndex / boxPerColumn;
            var itemIndex = dataIndex % boxPerColumn;
            var isInUseTreasure = CurrentInUseTreasures.Find(treasure => { 
                return treasure.ID == MyTreasures[dataIndex].ID; 
            });
            if (isInUseTreasure != null)
            {
                // The in-use mark is applied before the data is set.
                TreasureBoxColumns[columnIndex].TreasureItems[itemIndex].SetInUse();
            }
            TreasureBoxColumns[columnIndex].TreasureItems[itemIndex].SetTreasureData(MyTreasures[dataIndex], true);
        }
    }

    /// <summary>
    /// Checks equip slots 0 to 2 and keeps every non-null equipped treasure.
    /// </summary>
    void checkInUseTreasures()
    {
        for (var count = 0; count < 3; count++)
        {
            var usedTreasure = UnitySingleton<GameManager>.Instance.GetCurrentEquipedTreasure(count);
            if (usedTreasure != null)
            {
                CurrentInUseTreasures.Add(usedTreasure);
            }
        }
    }
}
