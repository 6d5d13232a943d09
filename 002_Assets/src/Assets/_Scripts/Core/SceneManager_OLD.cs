/*
 * Runs scene changes as a state machine driven by Update. StartLoadingScene sets the target scene
 * and starts a fade to black. Once the fader alpha passes 1, Update recycles collectables,
 * prepares the pools and background for the start or tutorial level, and starts an async load.
 * When the load coroutine ends, the next frame clears the fader and, for those levels, creates the
 * level control and plays the game music.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneManager_OLD : UnitySingleton<SceneManager_OLD>
{
	public enum LoadSceneState
	{
		FadeOutToBlack,
		Loading,
		FadeInToWhite,
		Normal,
	}

	/// <summary>
	/// Normal is idle: Update matches no case until StartLoadingScene sets FadeOutToBlack.
	/// </summary>
	LoadSceneState m_currentLoadSceneState = LoadSceneState.Normal;
	string m_currentLoadingSceneName = string.Empty;

	//screen fader
	float screenFaderAlpha;

	public LoadSceneState CurrentLoadSceneState
	{
		get
		{
			return m_currentLoadSceneState; 
		}
	}

    public string CurrentSceneName
    {
        get { return m_currentLoadingSceneName; }
    }

    void Start()
	{

	}

	void Update()
	{
		switch( m_currentLoadSceneState )
		{
		case LoadSceneState.FadeOutToBlack:
			UnitySingleton<UIManager>.Instance.BlackFader.SetAlpha( screenFaderAlpha );
			// Alpha rises by one per second, so the fade lasts about a second; at 60 fps each
			// frame adds about 0.0167.
			screenFaderAlpha += Time.deltaTime * 1.0f;
			// SetAlpha runs before the increment, so the last value sent to the fader is at most
			// 1.
			if(screenFaderAlpha > 1.0f)
			{
				m_currentLoadSceneState = LoadSceneState.Loading;
			}
			break;
		case LoadSceneState.Loading:
			// The state stays Loading for the whole load, so this flag keeps later frames from
			// starting a second coroutine.
			if(!m_isLoadingScene)
			{
				//刪除遊戲場景內的道具
				GameObjectPoolManager<CollectablesManager>.Instance.RecycleAllGameObjectsInScene();

				//進入關卡場景前，會需要使用到的管理清單初始化
				if(m_currentLoadingSceneName == UnitySingleton<GameManager>.Instance.StartLevelName || 
                    m_currentLoadingSceneName == UnitySingleton<GameManager>.Instance.TutorialLevelName)
				{
					GameObjectPoolManager<CollectablesManager>.Instance.Init();
					GameObjectPoolManager<EffectManager>.Instance.Init();

					if(UnitySingleton<LevelManager>.Instance.TestScene)
					{
						UnitySingleton<BackgroundManager>.Instance.LoadPicImmediately( (ushort)UnitySingleton<LevelManager>.Instance.TestBackground );
					}
					else
					{
						//多人遊戲，背景預先讀取，並且用聯機時得到的亂數次序讀取地圖
						if ( MultiplayerManager.Instance.IsConnected )
						{
							int background = MultiplayerManager.Instance.Background;
							UnitySingleton<BackgroundManager>.Instance.LoadPicImmediately((ushort)background);

							int[] sceneOrder = MultiplayerManager.Instance.SceneOrder;
							UnitySingleton<LevelManager>.Instance.SetSceneOrder(sceneOrder);
						}
                        else
                        {
                            // Without a connection the background is always 1 and no scene order
                            // is set.
                            UnitySingleton<BackgroundManager>.Instance.LoadPicImmediately(1);
                        }

                        UnitySingleton<BackgroundManager>.Instance.StopScroll();
					}
				}
				
				StartCoroutine( loadScene(m_currentLoadingSceneName) );
			}
			break;
		case LoadSceneState.FadeInToWhite:
			// The fade-in is immediate: alpha goes straight to 0 in a single frame.
			UnitySingleton<UIManager>.Instance.BlackFader.SetAlpha( 0 );
			screenFaderAlpha = 0.0f;
			m_currentLoadSceneState = LoadSceneState.Normal;

            if (m_currentLoadingSceneName == UnitySingleton<GameManager>.Instance.StartLevelName ||
                m_currentLoadingSceneName == UnitySingleton<GameManager>.Instance.TutorialLevelName)
            {
                InitLevelControl();
                AudioController.PlayBGM(ResourceCenter.Load("Sound/Music_Game") as AudioClip);
            }
			break;
		}
	}

	/// <summary>
	/// Starts the loading scene.
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	public void StartLoadingScene(string sceneName)
	{
		// The alpha is not reset here; it is zeroed only in FadeInToWhite, so a call made mid-fade
		// carries on from the current alpha.
		m_currentLoadSceneState = LoadSceneState.FadeOutToBlack;
		m_currentLoadingSceneName = sceneName;
	}
	
	bool m_isLoadingScene = false;
	
	IEnumerator loadScene(string sceneName)
	{
        m_isLoadingScene = true;
        // Multiplayer messages are paused while the scene loads; this method does not turn them
        // back on.
        MultiplayerManager.Instance.IsMessageQueueRunning = false;
        
		yield return ResourceCenter.LoadLevelAsync(sceneName);
        
        // The next Update then resets the fader and runs the level setup.
        m_currentLoadSceneState = LoadSceneState.FadeInToWhite;
		
		m_isLoadingScene = false;
		
		Debug.Log(sceneName + ": Loading complete");
        UnitySingleton<ServerRequest>.Instance.FinishEnterLevel();
    }

    //讀取關卡專用的遊戲物件管理介面
    void InitLevelControl()
    {
        Debug.Log("init level");
        GameObject levelControl = new GameObject("LevelControl");
        UnitySingleton<GameManager>.Instance.MainLevelControl = levelControl.AddComponent<LevelControl>();
    }

    public static bool IsLastLoadedScene(string sceneName)
    {
        // Compares only the last scene in the loaded list, using the argument in lower case; for
        // example "Level1" is compared as "level1".
        return SceneManager.GetSceneAt(SceneManager.sceneCount - 1).name == sceneName.ToLower();
    }
}
