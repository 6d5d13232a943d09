/*
 * Handles a player entering a level goal. On the final level it stops the runner, plays the flag
 * animation and reports arrival to the multiplayer layer; on other levels it picks the next scene,
 * loads it additively and shifts the level root ahead. Start decides whether the goal is final by
 * comparing level names.
 */
using System.Collections;
using UnityEngine;

public class Goal : MonoBehaviour
{
	private const string GOAL_SOUND_EFFECT = "Sound/sr_destination";

    /// <summary>
    /// Makes the non-final path run once; the final path relies on HasReachedGoal instead.
    /// </summary>
    bool isEntered = false;

    public bool IsFinalGoal;
    public static Goal FinalGoal { get; protected set; }
	
	public string NextScene = "level3";
	public string NextSceneBackground = "sky2";
	
	public Vector3 NextLevelRootX = Vector3.zero;

    void Start()
    {
        if (UnitySingleton<LevelManager>.Instance.CurrentLevelName
            == UnitySingleton<GameManager>.Instance.EndLevelName)
        {
            IsFinalGoal = true;
            Goal.FinalGoal = this;
        }
        
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter2D( Collider2D other) {
        if (IsFinalGoal)
        {
			if( other.tag == "Player" || other.tag == "OtherPlayer")
			{
				PlayerControl playerControl = other.gameObject.GetComponent<PlayerControl>();
				if(playerControl !=null && !playerControl.HasReachedGoal){
					playerControl.StopRunning();
					UnitySingleton<GameManager>.Instance.MainLevelControl.PlayUFOFlagAnim();
					// Only the locally owned character reports arrival and plays the sound; NPCs
					// report by color index, while the local human player also stops background
					// scrolling.
					if(playerControl.IsMine){					
						if(playerControl.IsNPC){
							MultiplayerManager.Instance.NPCReachedGoal(playerControl.ColorIndex);
						}else{
							UnitySingleton<BackgroundManager>.Instance.StopScroll();
							MultiplayerManager.Instance.ReachedGoal();
						}
						AudioController.PlaySE2D(ResourceCenter.Load(GOAL_SOUND_EFFECT) as AudioClip, transform.position);
					}
				}
			}
		}
		else{
		
			if(other.tag == "Player" || other.tag == "OtherPlayer"){
	            if (!isEntered)
	            {
					// Precedence: test scene, then tutorial scenes until done, then begin scenes
					// until done, then a random scene by difficulty; once the tutorial is done,
					// NextScene keeps its current value.
					if(UnitySingleton<LevelManager>.Instance.TestScene){
						NextScene = UnitySingleton<LevelManager>.Instance.TestSceneName;
					}else if(UnitySingleton<TutorialManager>.Instance.IsInTutorial) {
	                    if(!UnitySingleton<LevelManager>.Instance.TutorialSceneDone)
						    NextScene = UnitySingleton<LevelManager>.Instance.NextTutorialScene();
					} else	{
	                    if (!UnitySingleton<LevelManager>.Instance.BeginSceneDone)
						{
							NextScene = UnitySingleton<LevelManager>.Instance.NextBeginScene();	
						}
						else
							NextScene = UnitySingleton<LevelManager>.Instance.GetRandomSceneNameOfDifficulty();
					}
					
					UnitySingleton<UIManager>.Instance.ShowDebugText(NextScene);
					// An empty name skips the load, but the entry is still marked and the level
					// root still advanced.
					if( !string.IsNullOrEmpty(NextScene) ){
						UnitySingleton<LevelManager>.Instance.SetCurrentLevelName(NextScene);
					    StartCoroutine(LoadSceneAdditive());
					}
	                isEntered = true;
					UnitySingleton<GameManager>.Instance.MainLevelControl.UpdatePlayerBuffer(LastingTypes.Stage,1.0f);

					// Places the next root 46 units to the right of the current one, then records
					// the current root as the previous one.
					if( UnitySingleton<LevelManager>.Instance && UnitySingleton<LevelManager>.Instance.CurrentLevelRoot )
                        UnitySingleton<LevelManager>.Instance.SetLevelRootPos(UnitySingleton<LevelManager>.Instance.CurrentLevelRoot.transform.position + new Vector3(46,0));
					
					UnitySingleton<LevelManager>.Instance.SetPreviousLevelRoot(UnitySingleton<LevelManager>.Instance.CurrentLevelRoot);
				
	            }
			}	
		}
	}

    IEnumerator LoadSceneAdditive()
    {
        yield return ResourceCenter.LoadLevelAdditiveAsync(NextScene);
    }

	
}
