using UnityEngine;

public class TreasureBoxColumn : MonoBehaviour {

    public TreasureItemsUI[] TreasureItems = new TreasureItemsUI[] { };

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Clears every slot so a reused column shows no stale treasure.
    /// </summary>
    public void ResetAllItemsUI()
    {
        foreach (var i in TreasureItems)
            i.ResetUI();
    }
}
