/*
 * Lists reward-table rows of reward type 1 or 2 as items under a UIGrid and calls GetDepositReward
 * for each row's ID. ButtonStatus sets the claim-button state on items whose ID matches.
 * SetRewardGetAni opens a popup for one reward and narrows its background by one grid cell per
 * empty reward slot. ClickAniFinish closes the popup, restores the width and refreshes. The static
 * Instance points at this component from Awake until OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DepositRewardUI : MonoBehaviour
{

    private const int ItemMaxViewCount = 5;

    private static DepositRewardUI _instance;

    // UI Instance
    public static DepositRewardUI Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    public GameObject DepositRewardPrefab;

    private UIGrid _grid;

    private List<DepositItemModel> _availableRewardModels = new List<DepositItemModel>();

    public GameObject RewardGetUI;
    public UISprite RewardGetItemBg;
    public UIGrid grid;
    private ushort getRewardID;
    private int initBgWidth;
    public DepositItemModel item;

    private List<RewardData> allDepositDatas = new List<RewardData>();
    private void Awake()
    {
        _instance = this;
        _grid = GetComponentInChildren<UIGrid>();
        // Saved before any narrowing so that ClickAniFinish can restore it.
        initBgWidth = RewardGetItemBg.width;
        Refresh();
    }

    private void OnEnable()
    {
        Refresh();
    }

    private void OnDisable()
    {
    }
  
    void OnDestroy()
    {
        _instance = null;
    }

    bool isGotReward = false;

    public void Refresh()
    {
        allDepositDatas.Clear();
        foreach (var tmpData in DataTableManager.GetAllDataOfOneType(EnumDataTables.RewardData))
        {
            //reward type =1  deposit reward; //reward type = 2 Weekly reward;
            if ((tmpData as RewardData).reward_type == 1 || (tmpData as RewardData).reward_type == 2)
            {
                allDepositDatas.Add(tmpData as RewardData);
            }
        }
        // The else branch indexes items by row position, so it relies on an item existing for
        // every row.
        if (_availableRewardModels.Count < ItemMaxViewCount && _availableRewardModels.Count < allDepositDatas.Count)
        {
            var tmpCount = Mathf.Min(allDepositDatas.Count - _availableRewardModels.Count, ItemMaxViewCount - _availableRewardModels.Count);
            for (int i = 0; i < allDepositDatas.Count; i++)
            {
                GameObject tmpObj = (GameObject)GameObject.Instantiate(DepositRewardPrefab);
                if (tmpObj != null)
                {
                    tmpObj.transform.parent = _grid.transform;  //Set parent
                    tmpObj.transform.localPosition = Vector3.zero;
                    tmpObj.transform.localScale = Vector3.one;  //Set item position
                    DepositItemModel tmpModel = tmpObj.GetComponent<DepositItemModel>();  //Add an item
                    _availableRewardModels.Add(tmpModel);
                    tmpObj.name = DepositRewardPrefab.name + "_" + (i + 1);  //rename for debug
                    tmpModel.SetRewardData(allDepositDatas[i]);
                    UnitySingleton<ServerRequest>.Instance.GetDepositReward(allDepositDatas[i].ID, true);
                }
            }
        }
        else
        {
            for (int i = 0; i < allDepositDatas.Count; i++)
            {
                _availableRewardModels[i].SetRewardData(allDepositDatas[i]);
                UnitySingleton<ServerRequest>.Instance.GetDepositReward(allDepositDatas[i].ID, true);
            }
        }
    }

    /// <summary>
    /// Every item whose reward ID equals id gets ButtonGetStatus(status).
    /// </summary>
    public void ButtonStatus(ushort id, bool status)
    {
        foreach (DepositItemModel _model in _availableRewardModels)
        {
            if (_model.GetRewardID() == id)
            {
                _model.ButtonGetStatus(status);
            }
        }
    }

    public void ClickAniFinish()
    {
        RewardGetUI.SetActive(false);
        RewardGetItemBg.width = initBgWidth;
        Refresh();
    }

    public void SetRewardGetAni(ushort rewardID)
    {
        RewardGetUI.SetActive(true);
        RewardData rewardData = null;
        // rewardID must be one of the listed rows; otherwise rewardData stays null and is passed
        // on as null.
        foreach(RewardData data in allDepositDatas)
        {
            if (data.ID == rewardID)
            {
                rewardData = data;
                break;
            }
        }

        item.SetRewardData(rewardData);
        int count = CountRewardItemNum(rewardData);
        grid.maxPerLine = count;
        // With three non-zero rewards and 80-wide cells, 2 × 80 = 160 is subtracted. The width is
        // restored only in ClickAniFinish, so a second call before then narrows the background
        // again.
        RewardGetItemBg.width -= (5-count)* (int)(grid.cellWidth);
    }

    /// <summary>
    /// Counts the non-zero fields among reward1 to reward5, so the result runs from 0 to 5.
    /// </summary>
    public int CountRewardItemNum(RewardData rewardData)
    {
        int i = 0;
        if (rewardData.reward1 != 0)
            i++;
        if (rewardData.reward2 != 0)
            i++;
        if (rewardData.reward3 != 0)
            i++;
        if (rewardData.reward4 != 0)
            i++;
        if (rewardData.reward5 != 0)
            i++;
        return i;
    }
}
