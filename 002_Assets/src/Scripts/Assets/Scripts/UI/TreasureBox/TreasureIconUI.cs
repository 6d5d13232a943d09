/*
 * Draws a treasure slot's icon, rarity frame and level label, and keeps a link back to the owning
 * slot so the box's click handler can read the treasure data from it.
 */
using UnityEngine;

public class TreasureIconUI : MonoBehaviour 
{
    private const ushort LevelStringId = 5354;

    [SerializeField]
    UISprite iconSprite;
    [SerializeField]
    MultiStateSprite icon_frame;
    [SerializeField]
    UILabel lvlText;

    TreasureItemsUI parentComponent;
    public TreasureItemsUI ParentComponent
    {
        get
        {
            return parentComponent;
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

    public void InitParentComponent(TreasureItemsUI p)
    {
        parentComponent = p;
    }

    /// <summary>
    /// An empty name keeps the previous sprite, and unowned icons are drawn at quarter opacity.
    /// </summary>
    public void SetSprite(string spriteName, bool owned)
    {
        if (!string.IsNullOrEmpty(spriteName))
        {
            iconSprite.spriteName = spriteName;
        }
        if (owned)
            iconSprite.alpha = 1f;
        else
            iconSprite.alpha = 0.25f;

        iconSprite.depth = 12;
    }

    /// <summary>
    /// Level 1 shows no text; higher levels show one less, so level 3 formats the level string with
    /// 2. The label depth of 13 sits above the icon's 12.
    /// </summary>
    public void SetLevel(int lv)
    {
        if (lv == 1)
        {
            lvlText.text = string.Empty;
            return;
        }

        lvlText.text = string.Format(DataTableManager.GetString(LevelStringId), lv - 1);
        lvlText.depth = 13;
    }

    public void SetIconFrame(int rare)
    {
        icon_frame.SetState(rare);
    }
}
