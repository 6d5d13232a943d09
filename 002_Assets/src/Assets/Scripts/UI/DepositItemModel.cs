/*
 * Shows one deposit reward tier: its name, up to five reward slots and a claim button.
 * SetRewardData copies the five reward columns of a RewardData into _itemList and keeps the
 * entries with a nonzero type in _showItem. It fills UI slots in that order, then decides whether
 * the player can claim by comparing the player value "DepositMoney" with reward_parameter.
 * ButtonCanGet and ButtonGetStatus both change the button and the claimed marker, so whichever
 * runs last decides what is visible.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
/// <summary>
/// 储蓄奖励显示单个item的脚本，一次储蓄奖励可以有多个item
/// 该脚本挂载在储蓄奖励多个item显示界面的每个小item之上
/// </summary>
public class DepositItemModel : MonoBehaviour 
{
    /// <summary>
    /// One reward: its type (matched against DepositRewardType), the row id used to look up its
    /// icon, and the quantity shown.
    /// </summary>
    public struct ItemInfo
    {
        public ushort itemType;
        public ushort serialNum;
        public uint num;
    }
    
    [SerializeField]
    private UILabel DepositJewelNum;//储蓄的对应大奖名
    [SerializeField]
    private GameObject[] RewardItem = new GameObject[5];//奖励中的所有item（包括所有字段的显示）
    [SerializeField]
    private UIButton GetButton;//领取按钮
    [SerializeField]
    private GameObject isGot;//已领取标识
    /// <summary>
    /// Reused on every call; SetRewardItemInfo overwrites all five entries, so nothing carries over
    /// between rewards.
    /// </summary>
    private ItemInfo[] _itemList = new ItemInfo[5];//获得的item列表
    /// <summary>
    /// Scratch list that is filled and emptied within one SetRewardData call and is empty between
    /// calls.
    /// </summary>
    private List<ItemInfo> _showItem = new List<ItemInfo>();//奖励id大于0的item列表，需要显示的item
    private uint _countItem;//数目计数
    public RewardData RewardData { get; private set; }
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}

    /// <summary>
    /// 获得储蓄奖励中对应大奖的奖励id
    /// </summary>
    /// <returns>奖励id</returns>
    public ushort GetRewardID()
    {
        // RewardData stays null until SetRewardData receives non-null data, so calling this
        // earlier throws.
        return RewardData.ID;
    }

    /// <summary>
    /// 设置显示储蓄奖励中每个字段的RewardData数据
    /// </summary>
    /// <param name="data">大奖的数据</param>
    public void SetRewardData(RewardData data)
    {
        // A null argument returns at once, leaving the previous reward and its display unchanged.
        if (data == null) return;
        RewardData = data;

        if (DepositJewelNum != null)
        {
            DepositJewelNum.text = DataTableManager.GetString(data.reward_NAME);
            // Expects a LabelStringIDSetting component on the label, because its StringNO is set
            // without a null check.
            DepositJewelNum.GetComponent<LabelStringIDSetting>().StringNO = data.reward_NAME;
        }

        SetRewardItemInfo(data);
        
        // Compacts the list: with reward1 and reward3 set and reward2 zero, the two rewards land
        // in UI slots 0 and 1.
        foreach (ItemInfo temp in _itemList)
        {
            if (temp.itemType != 0)
            {
                _showItem.Add(temp);
            }
        }

        // Slots beyond the count are not deactivated here, so they keep whatever active state they
        // already had.
        if (_showItem.Count > 0)
        {
            for (int i = 0; i < _showItem.Count; i++)
            {
                RewardItem[i].SetActive(true);
                UI2DSprite RewardPic = RewardItem[i].GetComponent<UI2DSprite>();
                SetRewardItemPic(RewardPic, _showItem[i].itemType, _showItem[i].serialNum);
                UILabel RewardNum = RewardItem[i].GetComponentInChildren<UILabel>(true);
                ItemInfo item = _showItem[i];
                RewardNum.text = item.num.ToString();
            }
        }
        
        bool canGet = false;
        // Type 1 needs strictly more than the parameter and type 2 needs at least the parameter.
        // With a parameter of 1000 and a deposit of 1000, type 1 gives false and type 2 gives
        // true. Any other type leaves canGet false.
        if(data.reward_type == 1)//储蓄量达到有阈值要求
            canGet = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("DepositMoney") > data.reward_parameter;
        else if (data.reward_type == 2)//储蓄量达到要求值，但没阈值
            canGet = (uint)UnitySingleton<GameManager>.Instance.GetPlayerDataValue("DepositMoney") >= data.reward_parameter;
        // ButtonCanGet always shows the button and hides the claimed marker, so
        // ButtonGetStatus(true) has to come after this call to show a claimed reward.
        ButtonCanGet(canGet);
        _showItem.Clear();
    }
    
    /// <summary>
    /// 设置获得的物品信息
    /// </summary>
    /// <param name="data">显示的每个item对应的RewardData</param>
    private void SetRewardItemInfo(RewardData data)
    {
        // Fixed mapping: reward column N goes to _itemList[N-1].
        _itemList[0].itemType = data.reward1;
        _itemList[0].serialNum = data.serial_number1;
        _itemList[0].num = data.Quantity1;

        _itemList[1].itemType = data.reward2;
        _itemList[1].serialNum = data.serial_number2;
        _itemList[1].num = data.Quantity2;

        _itemList[2].itemType = data.reward3;
        _itemList[2].serialNum = data.serial_number3;
        _itemList[2].num = data.Quantity3;

        _itemList[3].itemType = data.reward4;
        _itemList[3].serialNum = data.serial_number4;
        _itemList[3].num = data.Quantity4;

        _itemList[4].itemType = data.reward5;
        _itemList[4].serialNum = data.serial_number5;
        _itemList[4].num = data.Quantity5;
    }

    /// <summary>
    /// 设置获得物品的图片
    /// </summary>
    /// <param name="rewardPic">每个显示的物品对应的Sprite</param>
    /// <param name="rewardType">item类型</param>
    /// <param name="rewardId">对应的item表中的id</param>
    private void SetRewardItemPic(UI2DSprite rewardPic, ushort rewardType, ushort rewardId)
    {
        // Coin and jewel use gift icons at 68×68, characters use 130×130 and skateboards 120×120.
        // A treasure keeps the widget's current size. EMPTY and unlisted types leave the sprite
        // untouched. The character and skateboard lookups are used without null checks, so the id
        // must exist in its table.
        switch (rewardType)
        {
            case (ushort)DepositRewardType.COIN:
                rewardPic.sprite2D = SpriteResourceLoader.GetGiftIcon2DSprite("Item_coin");
                rewardPic.SetDimensions(68, 68);
                break;
            case (ushort)DepositRewardType.JEWEL:
                rewardPic.sprite2D = SpriteResourceLoader.GetGiftIcon2DSprite("item_jewel");
                rewardPic.SetDimensions(68, 68);
                break;
            case (ushort)DepositRewardType.CHARACTER:
                CharacterData characterData = DataTableManager.GetCharacterData(rewardId);
                rewardPic.sprite2D = ResourceCenter.Load(string.Format("UI/CharacterIcon/Icon_{0}", characterData.HumanTextureName)) as Sprite;
                rewardPic.SetDimensions(130, 130);
                break;
            case (ushort)DepositRewardType.SKATEBOARD:
                SkateboardData skateboardData = DataTableManager.GetData(EnumDataTables.Skateboard, rewardId) as SkateboardData;
                rewardPic.sprite2D = ResourceCenter.Load(string.Format("UI/PetIcon/Icon_{0}", skateboardData.SkateboardTextureName)) as Sprite;
                rewardPic.SetDimensions(120, 120);
                break;
            case (ushort)DepositRewardType.TREASURE:
                rewardPic.sprite2D = ResourceCenter.Load(string.Format("UI/TreasureIcon/{0}", rewardId)) as Sprite;
                break;
            case (ushort)DepositRewardType.EMPTY:
                break;
        }
    }

    /// <summary>
    /// Does nothing unless both GetButton and isGot are assigned. The disabled state turns the
    /// button off, swaps in the grey sprite and greys the label outline; the enabled state swaps in
    /// the green sprite.
    /// </summary>
    public void ButtonCanGet(bool canGet)
    {
        if (GetButton != null && isGot != null)
        {
            GetButton.gameObject.SetActive(true);
            isGot.SetActive(false);
            if (!canGet)
            {
                GetButton.enabled = false;
                GetButton.GetComponent<UISprite>().spriteName = "btn_grey";
                GetButton.GetComponentInChildren<UILabel>(true).effectColor = new Color(0.45f, 0.45f, 0.45f, 1f);
            }
            else
            {
                GetButton.enabled = true;
                GetButton.GetComponent<UISprite>().spriteName = "btn_green";
                GetButton.GetComponentInChildren<UILabel>(true).effectColor = new Color(0.1f, 0.45f, 0.4f, 225f);
            }
        }
    }

    /// <summary>
    /// Only swaps which of the two objects is visible; it never changes whether the button is
    /// enabled.
    /// </summary>
    public void ButtonGetStatus(bool got)
    {
        if (GetButton != null && isGot != null)
        {
            if (!got)
            {
                GetButton.gameObject.SetActive(true);
                isGot.SetActive(false);
            }
            else
            {
                GetButton.gameObject.SetActive(false);
                isGot.SetActive(true);
            }
        }
    }
}
