/*
 * Fills a recycling scroll list with one entry per character-table row whose HumanSpecies is 1,
 * creating at most five item objects that UIWrapContent reuses as the list scrolls. Refresh
 * rebuilds the filtered row list and then does one of two things: it creates missing item objects,
 * or, once enough exist, pushes the current character state into each item. Refresh runs on enable
 * and whenever a watched game-manager value changes. OnInitializeItem maps a visible slot to a row
 * and gives its item either the player's owned character or a new Character built from the ID and
 * 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterUI : MonoBehaviour
{
    /// <summary>
    /// Cap on instantiated item objects; the wrap content recycles these for any number of rows.
    /// </summary>
    private const int ItemMaxViewCount = 5;
    public GameObject CharacterPrefab;
    public UIButton RelaySettingButton;
    private UIWrapContent _wrapContent;
    private List<AvailableCharModel> _availableCharModels = new List<AvailableCharModel>();
    private List<CharacterData> allCharacterDatas = new List<CharacterData>();

    private void UpdateCharacter(object characterObject)
    {
        Refresh();
    }

    private void Awake()
    {
        _wrapContent = GetComponentInChildren<UIWrapContent>();
        // Set in Awake, before OnEnable's Refresh calls WrapContent, so item callbacks already
        // reach OnInitializeItem.
        _wrapContent.onInitializeItem = OnInitializeItem;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        Refresh();
        UnitySingleton<GameManager>.Instance.WatchingValue("Score", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.WatchingValue("Level", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.WatchingValue("HpBonusLevel", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.WatchingValue("BallonBonusLevel", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.WatchingValue("CoinBonusLevel", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.WatchingValue("Characters", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.WatchingValue("SkateBoards", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.WatchingValue("Treasures", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.WatchingValue("Characters", CharacterChange);
    }

    /// <summary>
    /// Removes each key and handler pair registered in OnEnable, so a disabled list stops
    /// refreshing.
    /// </summary>
    private void OnDisable()
    {
        UnitySingleton<GameManager>.Instance.StopWatchingValue("Score", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.StopWatchingValue("Level", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.StopWatchingValue("HpBonusLevel", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.StopWatchingValue("BallonBonusLevel", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.StopWatchingValue("CoinBonusLevel", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.StopWatchingValue("Characters", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.StopWatchingValue("SkateBoards", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.StopWatchingValue("Treasures", UpdateCharacter);
        UnitySingleton<GameManager>.Instance.StopWatchingValue("Characters", CharacterChange);
    }

    public void Refresh()
    {
        allCharacterDatas.Clear();
        foreach (var tmpData in DataTableManager.GetAllDataOfOneType(EnumDataTables.Character))
        {
            if ((tmpData as CharacterData).HumanSpecies == 1)
            {
                allCharacterDatas.Add(tmpData as CharacterData);
            }
        }
        // New items are created only while fewer than five exist and fewer than there are rows.
        // With 3 items and 8 rows, min(8 - 3, 5 - 3) = 2 more are made; with 0 items and 8 rows, 5
        // are made.
        if (_availableCharModels.Count < ItemMaxViewCount && _availableCharModels.Count < allCharacterDatas.Count)
        {
            var tmpCount = Mathf.Min(allCharacterDatas.Count - _availableCharModels.Count, ItemMaxViewCount - _availableCharModels.Count);
            for (var i = 0; i < tmpCount; i++)
            {
                var tmpObj = (GameObject)GameObject.Instantiate(CharacterPrefab);
                if (tmpObj != null)
                {
                    tmpObj.transform.parent = _wrapContent.transform;
                    tmpObj.transform.localPosition = Vector3.zero;
                    tmpObj.transform.localScale = Vector3.one;

                    var tmpModel = tmpObj.GetComponent<AvailableCharModel>();
                    _availableCharModels.Add(tmpModel);
                    // The suffix is the running 1-based count, which SortAlphabetically below uses
                    // to order the items.
                    tmpObj.name = CharacterPrefab.name + "_" + _availableCharModels.Count;
                }
            }
            _wrapContent.SortAlphabetically();
        }
        else
        {
            // Once the items exist, each one gets the owned copy of its current character, looked
            // up by ID, so level and unlock changes show. An item with no character or an unowned
            // one is given back what it already holds.
            foreach (var tmpModel in _availableCharModels)
            {
                tmpModel.SetCharacterData((tmpModel.Character != null && UnitySingleton<GameManager>.Instance.HasCharacter(tmpModel.Character.ID)) ?
                    UnitySingleton<GameManager>.Instance.GetCharacter(tmpModel.Character.ID) : tmpModel.Character);
            }
        }
        // The last valid real index is the row count minus one; six rows give 5.
        _wrapContent.maxIndex = allCharacterDatas.Count - 1;
        _wrapContent.WrapContent();
    }

    private void CharacterChange(object value)
    {
        Refresh();
    }

    /// <summary>
    /// Called by UIWrapContent for each slot it repositions: wrapIndex picks the reused item and
    /// realIndex picks the data row.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (wrapIndex < _availableCharModels.Count)
        {
            var tmpData = realIndex < allCharacterDatas.Count ? allCharacterDatas[realIndex] : null;
            // Rows past the filtered list get a generated ID of realIndex plus 100, so realIndex 7
            // with six rows gives 107.
            var tmpCharId = tmpData != null ? tmpData.ID : Convert.ToUInt16(realIndex + 100);
            var tmpHasChar = UnitySingleton<GameManager>.Instance.HasCharacter(tmpCharId);
            _availableCharModels[wrapIndex].SetCharacterData(tmpHasChar ?
                UnitySingleton<GameManager>.Instance.GetCharacter(tmpCharId) : new Character(tmpCharId, 1));
        }
    }
}
