/*
 * Represents one slot in a treasure column: it stores the treasure shown and whether it is marked
 * in use, and passes the data on to its level icon.
 */
using UnityEngine;

public class TreasureItemsUI : MonoBehaviour {
    
    Treasure t_data = null;
    [SerializeField]
    TreasureIconUI icon_Lock;
    [SerializeField]
    UILabel inUseLabel;
    [SerializeField]
    TreasureIconUI icon_Lv;
    ushort InUseStringId = 5005;

    bool isInUse = false;
    public bool IsInUse
    {
        get
        {
            return isInUse;
        }
    }
    
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Hides the label and icon and clears the in-use flag, but keeps the stored treasure.
    /// </summary>
    public void ResetUI()
    {
        inUseLabel.gameObject.SetActive(false);
        icon_Lv.gameObject.SetActive(false);
        isInUse = false;
    }

    public void SetTreasureData(Treasure t, bool owned)
    {
        t_data = t;
        icon_Lv.gameObject.SetActive(true);

        icon_Lv.SetIconFrame(t_data.Rare);
        // Links the icon back to this slot so a click on it can reach CurrentTreasureData and
        // IsInUse.
        icon_Lv.InitParentComponent(this);
        icon_Lv.SetSprite(t_data.Icon, owned);
        icon_Lv.SetLevel(t_data.Level);
    }

    public Treasure CurrentTreasureData
    {
        get
        {
            return t_data;
        }
    }

    public void SetInUse()
    {
        inUseLabel.gameObject.SetActive(true);
        inUseLabel.text = DataTableManager.GetString(InUseStringId);
        isInUse = true;
    }
}
