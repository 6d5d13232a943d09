/*
 * Supplies the sequence of scene names for a run and tracks the level root objects built from
 * them. Start waits for GameManager's file-version check, then loads the scene, obstacle and
 * constant tables, derives the level count and track length, and builds the obstacle lookup. A run
 * resets with ResetBeginScene, fills its index list with InitRandomScene or SetSceneOrder, and
 * then advances through repeated NextBeginScene calls. Tutorial runs use ResetTutorialScene and
 * NextTutorialScene. Level roots are placed and moved together through the setters and
 * MoveLevelPosition.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelManager : UnitySingleton<LevelManager>
{
    private string[] TutorialSceneNames = { 
		"Guide00",
		"Guide01",
		"Guide02",
	};

    /// <summary>
    /// Starts at -1 so the first NextTutorialScene call lands on index 0.
    /// </summary>
    private int tutorialSceneNamesIndex = -1;

	private string[] BeginningSceneNames = {
		"level_difficulty1_1",
		"level_difficulty1_2",
		"level_difficulty1_3",
		"level_difficulty1_4",
		"level_difficulty1_5",

		"level_difficulty2_1",
		"level_difficulty2_2",
		"level_difficulty2_3",
		"level_difficulty2_4",
		"level_difficulty2_5",

		"level_difficulty3_1",
		"level_difficulty3_2",
		"level_difficulty3_3",
		"level_difficulty3_4",
		"level_difficulty3_5",

		"level_difficulty4_1",
		"level_difficulty4_2",
		"level_difficulty4_3",
		"level_difficulty4_4",
		"level_difficulty4_5",
		
		"level_difficulty5_1",
		"level_difficulty5_2",
		"level_difficulty5_3",
		"level_difficulty5_4",
		"level_difficulty5_5",
		
		"level_difficulty7_1",
		"level_difficulty7_2",
		"level_difficulty7_3",
		"level_difficulty7_4",
		"level_difficulty7_5",
		"level_difficulty7_6",

		"Difficulty_Starting_desti",
	};

	/// <summary>
	/// Starts at -1 so the first NextBeginScene call reads slot 0 of preRandomSceneIdxs.
	/// </summary>
	private int beginningSceneNamesIndex = -1;

    public bool TestScene;

    public string TestSceneName = string.Empty;

    public int TestBackground = 1;

    private string currentLevelName = string.Empty;
    
	private GameObject m_previousLevelRoot = null;
	private GameObject m_currentLevelRoot = null;

	private int scenesPerDifficulty = 5;		// temp value 
	private byte m_levelDifficulty = 1;

	private Vector3 m_currentLevelRootPos = Vector3.zero;

    /// <summary>
    /// Maps a backgroundID to a map from header-row text to that background's obstacle value. It is
    /// filled once by initObstacleDebut.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> ObstacleMap = new Dictionary<string, Dictionary<string, string>>();
    
	// is the score tutorials Done
    private bool tutorialScenesDone = false;
    public bool TutorialSceneDone
    {
        get { return tutorialScenesDone; }
    }

	// all scenes done
	private bool beginScenesDone = false;
    public bool BeginSceneDone
    {
        get { return beginScenesDone; }
    }

	private string preLevelName = "null";
	private string curLevelName = "null";

    public GameObject PreviousLevelRoot
    {
        get { return m_previousLevelRoot; }
    }

    public GameObject CurrentLevelRoot
    {
        get { return m_currentLevelRoot; }
    }

    public float CurrentLevelLength { get; protected set; }
    
	/// <summary>
	/// Holds one index into BeginningSceneNames per level. Start allocates it with totalLevelNumber
	/// slots, so it is null before Start runs.
	/// </summary>
	private int[] preRandomSceneIdxs;
    
	public string CurrentLevelName
	{
		get { return currentLevelName;}
	}

	public void SetCurrentLevelName(string levelname)
	{
		currentLevelName = levelname;
	}

	public byte LevelDifficulty {
		get { return m_levelDifficulty; }
	}

	public void SetLevelDifficulty(byte difficulty) {
		m_levelDifficulty = difficulty;
	}

    public string NextTutorialScene()
    {
        // The done flag is raised on the call that returns the last name (index 2), not on a later
        // call.
        tutorialSceneNamesIndex++;
        if (tutorialSceneNamesIndex == TutorialSceneNames.Length - 1)
            tutorialScenesDone = true;
        return TutorialSceneNames[tutorialSceneNamesIndex];
    }

	public string NextBeginScene()
	{
		// With totalLevelNumber 10, the first nine calls return the scenes chosen for slots 0 to
		// 8. The tenth call returns GameManager's EndLevelName instead and sets beginScenesDone.
		beginningSceneNamesIndex++;
		if (beginningSceneNamesIndex == totalLevelNumber - 1) {
			beginScenesDone = true;
			return UnitySingleton<GameManager>.Instance.EndLevelName;
		}
		else
			return BeginningSceneNames[preRandomSceneIdxs[beginningSceneNamesIndex]];
	}

	public void ResetBeginScene()
	{
		beginningSceneNamesIndex = -1;
		beginScenesDone = false;

		// Resets the placement origin, so the next root passed to SetCurrentLevelRoot is placed at
		// the world origin.
		m_currentLevelRootPos = Vector3.zero;
		currentLevelName = UnitySingleton<GameManager>.Instance.StartLevelName;
	}

	public void ResetTutorialScene()
	{
		tutorialSceneNamesIndex = -1;
		tutorialScenesDone = false;

		currentLevelName = UnitySingleton<GameManager>.Instance.TutorialLevelName;
	}

	private List<object> sceneDebutData = null;
	private List<object> obstacleDebutData = null;
	public List<object> AllConstantData {
		get { return allConstantData; }
	}
	private List<object> allConstantData = null;

	int totalLevelNumber = 0;

    IEnumerator Start()
    {
        // GameManager must finish its file-version check before the data tables are read, so this
        // polls once at the end of each frame.
        while (!UnitySingleton<GameManager>.Instance.IsFileVersionChecked)
        {
            yield return new WaitForEndOfFrame();
        }

		// Each table is copied only if it has not already been loaded.
		if (sceneDebutData == null) {
			sceneDebutData = new List<object>(DataTableManager.GetAllDataOfOneType(EnumDataTables.SceneDebut));
		}
		if (obstacleDebutData == null) {
			obstacleDebutData = new List<object>(DataTableManager.GetAllDataOfOneType(EnumDataTables.ObstacleDebut));
		}
		
        if (allConstantData == null)
        {
            allConstantData = new List<object>(DataTableManager.GetAllDataOfOneType(EnumDataTables.Constant));
        }

        UnitySingleton<GameManager>.Instance.RefreshPlayerData();

		if (string.IsNullOrEmpty(currentLevelName))
		{
			currentLevelName = UnitySingleton<GameManager>.Instance.StartLevelName;
		}

		ConstantData levelNumberConstant = (ConstantData)allConstantData.Find(data => ((ConstantData)data).ConstantNumber == 4);		// hardcoded NO.4
		// This is one less than the constant's numerical value. A value of 1 gives 0, which falls
		// back to all 32 entries of BeginningSceneNames.
		totalLevelNumber = levelNumberConstant.Numerical - 1;

		if (totalLevelNumber == 0)
			totalLevelNumber = BeginningSceneNames.Length;

		preRandomSceneIdxs = new int[totalLevelNumber];

		initObstacleDebut(obstacleDebutData);

		// Track length is 46 units per level plus 29. For 10 levels: 10 × 46 + 29 = 489.
		CurrentLevelLength = totalLevelNumber * 46.0f;
		CurrentLevelLength += 29.0f;
    }
    
    void Update()
    {
        // Copies the root objects' names every frame, using the text "null" when a root is absent.
        if (m_previousLevelRoot)
        {
            preLevelName = m_previousLevelRoot.name;
        }
        else
        {
            preLevelName = "null";
        }

        if (m_currentLevelRoot)
        {
            curLevelName = m_currentLevelRoot.name;
        }
        else
        {
            curLevelName = "null";
        }
    }

	public int[] InitRandomScene()
	{
		// Returns null if Start has not yet allocated the index array.
		if (preRandomSceneIdxs == null)
			return null;
		for (int i = 0; i < preRandomSceneIdxs.Length; ++i)
		{
			// Integer Random.Range excludes its upper bound, so with 32 names each slot gets an
			// index from 0 to 30.
			preRandomSceneIdxs[i] = UnityEngine.Random.Range(0, BeginningSceneNames.Length - 1);
		}

		return preRandomSceneIdxs;
	}

	public void SetSceneOrder(int[] sceneOrder)
	{
		if (sceneOrder == null)
			return;

		// Copies element by element into the array allocated in Start. sceneOrder must not be
		// longer than that array.
		for (int i = 0; i < sceneOrder.Length; ++i)
		{
			preRandomSceneIdxs[i] = sceneOrder[i];
		}
	}

	public void SetLevelRootPos(Vector3 pos)
	{
		m_currentLevelRootPos = pos;
	}

	public void SetPreviousLevelRoot(GameObject go)
	{
		m_previousLevelRoot = go;
	}

	public string GetRandomSceneNameOfDifficulty()
	{
		// Difficulties above 5 use the scenes of row 5.
		byte temp = m_levelDifficulty;
		if (temp > 5) {
			temp = 5;		// for end point 
		}

		// Picks the SceneDebutData row whose ID equals the clamped difficulty.
		SceneDebutData curdata = (SceneDebutData)sceneDebutData.Find(data => ((SceneDebutData)data).ID == temp);

		// Random.Range(0, 5) yields 0 to 4, one value per sceneID column. For example, 2 selects
		// sceneID03.
		int suff = UnityEngine.Random.Range(0, scenesPerDifficulty);
		string ret = curdata.sceneID01;
		switch (suff) {
		case 0: 
			ret = curdata.sceneID01;
			break;
		case 1:
			ret = curdata.sceneID02;
			break;
		case 2:
			ret = curdata.sceneID03;
			break;
		case 3:
			ret = curdata.sceneID04;
			break;
		case 4:
			ret = curdata.sceneID05;
			break;
		}

		return ret;
	}

	public void SetCurrentLevelRoot(GameObject go)
	{
		m_currentLevelRoot = go;
		if (m_currentLevelRoot != null)
		{
			// Each new root is placed at the position last given to SetLevelRootPos, or at the
			// origin after ResetBeginScene.
			m_currentLevelRoot.transform.position = m_currentLevelRootPos;

			Goal goal = m_currentLevelRoot.GetComponentInChildren<Goal>(true);
		}
    }

	public void MoveLevelPosition(Vector3 moveValue)
	{
		// Both roots shift by the same vector so consecutive levels stay aligned. Translate works
		// in each root's local space by default.
		if (m_previousLevelRoot != null)
		{
			m_previousLevelRoot.transform.Translate(moveValue);
		}
		if (m_currentLevelRoot != null)
		{
			m_currentLevelRoot.transform.Translate(moveValue);
		}
	}

    /// init obstacleDebut map data 
    private void initObstacleDebut(List<object> data)
    {
		if (data == null) {
			return;
		}

        // The row with ID 1 acts as the header row: the values of its fields become the keys used
        // for every background.
        ObstacleDebutData headData = (ObstacleDebutData)data.Find(d => ((ObstacleDebutData)d).ID == 1);

        foreach (var d in data)
        {
            ObstacleDebutData debutdata = (ObstacleDebutData)d;
            // Only the first row for each backgroundID is used; later rows with the same
            // backgroundID are skipped.
            if (!ObstacleMap.ContainsKey(debutdata.backgroundID))
            {
                Dictionary<string, string> obstaclesDebut = new Dictionary<string, string>();

				System.Reflection.FieldInfo[] fieldInfos = typeof(ObstacleDebutData).GetFields();
				foreach (System.Reflection.FieldInfo info in fieldInfos)
				{
					// ID and backgroundID identify the row and are not obstacle columns.
					if (info.Name == "ID") continue;
					if (info.Name == "backgroundID") continue;

					string header = typeof(ObstacleDebutData).GetField(info.Name,
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).GetValue(headData) as string;
					string valuestring = typeof(ObstacleDebutData).GetField(info.Name,
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).GetValue(debutdata) as string;

					// Columns whose header text is empty are left out. When two columns share the
					// same header text, the first column's value is kept.
					if (string.IsNullOrEmpty (header))
						continue;

					if (!obstaclesDebut.ContainsKey(header))
					{
						obstaclesDebut.Add (header, valuestring);
					}
				}

                ObstacleMap.Add(debutdata.backgroundID, obstaclesDebut);
            }
        }
    }

    /// obstacle debut script will geat those scripts 
    public string GetObstacleName(string backgroundID, string obstacleID)
    {
        string ret = string.Empty;
        // Returns an empty string when either the background or the obstacle key is unknown.
        if (ObstacleMap.ContainsKey(backgroundID) && ObstacleMap[backgroundID].ContainsKey(obstacleID))
        {
            ret = ObstacleMap[backgroundID][obstacleID];
        }

        return ret;
    }
}
