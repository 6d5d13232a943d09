/*
 * Moves the level camera between three vertical floors when the player passes a trigger: each
 * Branch holds one of four transitions, and on contact with a collider tagged Player it passes the
 * matching Y offset to the level camera through the GameManager singleton.
 */
using UnityEngine;

public class Branch : MonoBehaviour {
    /// <summary>
    /// GoDown and GoUp switch to the lower or upper floor; BackUp and BackDown both return to the
    /// normal floor.
    /// </summary>
    public enum BranchType
    {
        GoDown,
        BackUp,
        GoUp,
        BackDown,
    }

    public BranchType CurrentBranchType;

    public string NextSceneBackground = "sky2";
    /// <summary>
    /// Offsets are absolute camera Y values, not deltas, so entering the same branch twice sets the
    /// same height.
    /// </summary>
    float upFloorCameraY = 6.47f;
    float normalFloorCameraY = -0.73f;
    float downFloorCameraY = -7.90f;
    // Use this for initialization
    void Start()
    {
       
    }
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter2D( Collider2D other) {
		if(other.tag == "Player"){
            switch (CurrentBranchType)
            {
                case BranchType.GoDown:
                    UnitySingleton<GameManager>.Instance.MainLevelControl.LevelCamera.SetCameraOffsetY(downFloorCameraY);
                    break;
                case BranchType.BackUp:
                    UnitySingleton<GameManager>.Instance.MainLevelControl.LevelCamera.SetCameraOffsetY(normalFloorCameraY);
                    break;
                case BranchType.GoUp:
                    UnitySingleton<GameManager>.Instance.MainLevelControl.LevelCamera.SetCameraOffsetY(upFloorCameraY);
                    break;
                case BranchType.BackDown:
                    UnitySingleton<GameManager>.Instance.MainLevelControl.LevelCamera.SetCameraOffsetY(normalFloorCameraY);
                    break;
                default:
                    break;
            }
        }
    }
}
