/*
 * Runs a grid-snapping, four-layer tile editor on the camera it is attached to. Mouse clicks place
 * or remove prefab instances, Shift-drag box-selects collectables that G turns into a stamp, and
 * OnGUI saves or loads the layout as JSON. Each placed or loaded object is recorded twice: as a
 * live instance in prefabKeepTrack, and as a string-valued entry in LevelDesign, both keyed by
 * layer name and cell position. AddNewPrefab, RemovePrefab and loadLevelContentByLayer must
 * therefore keep the two in step. Every call to AddNewPrefab gets a position snapped by
 * CalculateFixPosition first, and the TestRole player supplies the drawn path and, when enabled,
 * the camera's follow target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LevelEditorControl : MonoBehaviour 
{
	/// <summary>
	/// The integer order matters: E and R step through these values and wrap at 0 and 3.
	/// </summary>
	public enum LayerType
	{
		BackgroundLayer = 0,
		ForegroundLayer,
		Collectables,
		Obstacles
	}

	public GameObject GUIBox;

	public string folderName = "LevelDesgin";
	public string filenameToEdit = "test1";

	/// <summary>
	/// Maps a layer name to a list of entries whose "name", "xPos", "yPos" and "zRot" values are
	/// strings; this whole structure is what Save serializes, and entries are matched by their
	/// xPos/yPos strings.
	/// </summary>
	private Dictionary<string, List<Dictionary<string,object>>> LevelDesign = new Dictionary<string, List<Dictionary<string,object>>>();
	/// <summary>
	/// The key is the layer name followed by the x and y strings of the snapped position, so there
	/// is at most one tracked instance per cell and layer.
	/// </summary>
	private Dictionary<string, GameObject> prefabKeepTrack = new Dictionary<string, GameObject>();
	public GameObject CurrentPrefab;
	/// <summary>
	/// Cell size in pixels; divided by pixelsToUnit it gives 1.44 world units per cell.
	/// </summary>
	public int fixedWidth = 144;
	public int fixedHeight = 144;
	public LayerType CurrentLayer = LayerType.ForegroundLayer;

	public TestRole TestPlayer;

	public bool IsTestRoleEnable;

	private float speed = 7f;
	private float pixelsToUnit = 100f;
	/// <summary>
	/// True until the first placement, removal hit, load or floor generation; while true OnGUI
	/// offers Load and Auto Generate Floor, afterwards only Save.
	/// </summary>
	private bool canLoad = true;
	/// <summary>
	/// Number of cells AutoGenerateFloor lays in one row.
	/// </summary>
	private int numOfFloors = 32;
	/// <summary>
	/// Scene point where the current Shift-drag began; the selection rectangle spans from here to
	/// the mouse.
	/// </summary>
	private Vector3 leftUpCorner = Vector3.zero;

	private GameObject backgroundLayerRoot;
	private GameObject foregroundLayerRoot;
	private GameObject collectablesLayerRoot;
	private GameObject obstaclesLayerRoot;

	private List<GameObject> currentSelections = new List<GameObject>();

	/// <summary>
	/// Bit mask for the "LevelEditorPrefab" layer, used to limit the selection overlap query.
	/// </summary>
	private int eidtorLayer;

	/// <summary>
	/// Shared counter that gives each created group a distinct "GroupN" name.
	/// </summary>
	private static int groupId;

	private bool isDragging;
	private float selectionBoxSizeX;
	private float selectionBoxSizeY;

	/// <summary>
	/// Camera offsets applied while following the test player; y and z match the position set in
	/// Start.
	/// </summary>
	private float offset_x = 3f;
	private float offset_y = -0.73f;
	private float offset_z = -10f;

	/// <summary>
	/// Clone of the last group; while non-null it follows the mouse, and Update stamps its contents
	/// instead of doing normal editing.
	/// </summary>
	private GameObject currentCopyingObject;
	/// <summary>
	/// Center of the group the clone was made from; stamped children are offset from the cursor by
	/// their stored position minus this.
	/// </summary>
	private Vector3 currentCopyingObjCenter = Vector3.zero;

	public static bool IsEditingMode = false;

	private Material mat;

	void Start()
	{
		if( mat == null )
		{
			mat = new Material( Shader.Find( "Diffuse" ) ); 
		}
		GetComponent<Camera>().transform.position = new Vector3( 0f, -.73f, -10f );
		IsEditingMode = true;

		// Each layer root is found by name or created, so parenting in AddNewPrefab and loading
		// always has a target.
		backgroundLayerRoot = GameObject.Find("BackgroundLayer");
		foregroundLayerRoot = GameObject.Find("ForegroundLayer");

		if( backgroundLayerRoot == null )
		{
			backgroundLayerRoot = new GameObject("BackgroundLayer");
		}

		if( foregroundLayerRoot == null )
		{
			foregroundLayerRoot = new GameObject("ForegroundLayer");
		}

		collectablesLayerRoot = GameObject.Find("CollectablesLayer");
		obstaclesLayerRoot = GameObject.Find("ObstaclesLayer");

		if( collectablesLayerRoot == null )
		{
			collectablesLayerRoot = new GameObject("CollectablesLayer");
		}

		if( obstaclesLayerRoot == null )
		{
			obstaclesLayerRoot = new GameObject("ObstaclesLayer");
		}

		// Converted to a bit mask because Physics2D queries take layer masks, not layer indices.
		eidtorLayer = 1 << LayerMask.NameToLayer("LevelEditorPrefab");
	}

	private void AutoGenerateFloor()
	{
		// Lays a row of CurrentPrefab on the current layer, starting at x -5.04 and y -3.6 and
		// stepping one cell width (1.44) each time; each position is snapped so its key matches
		// one made by clicking.
		float startX = -5.04f;
		float posY = -3.6f;
		Vector3 newPos = Vector3.zero;
		newPos.x = startX;
		newPos.y = posY;
		for( int i = 0; i < numOfFloors; i++ )
		{
			newPos.x = startX + i * 1.44f;
			CalculateFixPosition( ref newPos );

			AddNewPrefab( CurrentPrefab, newPos, 0f );
		}
	}

	private void clearCurrentSelection()
	{
		// Removes the highlight component from each selected object and empties the list;
		// DestroyImmediate removes the component at once rather than at the end of the frame.
		if( currentSelections.Count > 0 )
		{
			foreach (GameObject go in currentSelections) 
			{
				CurrentSelection sc = go.GetComponent<CurrentSelection>();
				if( sc != null )
				{
					DestroyImmediate( sc );
				}
			}
		}

		currentSelections.Clear();
	}

	void Update()
	{
		// Camera movement and layer switching run first; then exactly one of three modes is
		// handled: stamping a copied group, Shift box selection and grouping, or single-cell
		// place/remove.
		float deltaX = Input.GetAxis( "Horizontal" ) * speed;
		float deltaY = Input.GetAxis( "Vertical" ) * speed;

		// Following the test player overrides key panning while it is enabled.
		if( IsTestRoleEnable )
		{
			transform.position = new Vector3( TestPlayer.transform.position.x + offset_x, offset_y, offset_z );
		}
		else
		{
			deltaX *= Time.deltaTime;
			transform.Translate( deltaX, 0f, 0f );
			deltaY *= Time.deltaTime;
			transform.Translate( 0f, deltaY, 0f );
		}

		if( Input.GetKeyDown( KeyCode.E ) )
		{
			// E steps back, and stepping below BackgroundLayer wraps to Obstacles.
			CurrentLayer = CurrentLayer - 1;
			if( (int)CurrentLayer < 0 )
			{
				CurrentLayer = LayerType.Obstacles;
			}
		}

		if( Input.GetKeyDown( KeyCode.R ) )
		{
			CurrentLayer = CurrentLayer + 1;
			if( (int)CurrentLayer > 3 )
			{
				CurrentLayer = LayerType.BackgroundLayer;
			}
		}


		bool isMouseUp = Input.GetMouseButtonUp(0);
		// isMouseDown is true on every frame the button is held, while the Down variants are true
		// only on the press frame.
		bool isMouseDown = Input.GetMouseButton(0);
		bool isMouseDownDown = Input.GetMouseButtonDown( 0 );
		bool isMouseDownRight = Input.GetMouseButtonDown( 1 );

		if( currentCopyingObject != null )
		{
			Vector3 mousePos = Input.mousePosition;
			Vector3 worldPos = GetComponent<Camera>().ScreenToWorldPoint( mousePos );
			worldPos.z = 0f;
			currentCopyingObject.transform.position = worldPos;
			if( isMouseDownDown )
			{
				// Each child carrying EditorPrefabInfo is placed again: a child stored at (3.6,
				// 0.72), in a group centered at (2.16, 0.72), with the cursor at (10, 0), goes to
				// (11.44, 0) before snapping.
				EditorPrefabInfo[] infos = currentCopyingObject.GetComponentsInChildren<EditorPrefabInfo>();
				foreach (EditorPrefabInfo info in infos) 
				{
					float infoX = float.Parse( info.xPos );
					float infoY = float.Parse( info.yPos );
					string prefabPath = info.prefabPath;
					GameObject prefab = ResourceCenter.Load( prefabPath ) as GameObject;

					Vector3 toAddPrefabPos = worldPos + new Vector3( infoX, infoY, 0f ) - currentCopyingObjCenter;
					CalculateFixPosition( ref toAddPrefabPos );

					AddNewPrefab( prefab, toAddPrefabPos, 0f );
				}
			}
			// Right click cancels stamping, so the next frame returns to normal editing.
			if( isMouseDownRight )
			{
				Destroy( currentCopyingObject );
				currentCopyingObject = null;
				currentCopyingObjCenter = Vector3.zero;
			}
		}
		else 
		{
			if( Input.GetKey( KeyCode.LeftShift ) )
			{
				if( isMouseDown )
				{
					Vector3 mousePos = Input.mousePosition;
					Vector3 worldPos = GetComponent<Camera>().ScreenToWorldPoint( mousePos );
					// The first held frame fixes the corner and drops the previous selection.
					if( !isDragging )
					{
						isDragging = true;
						Debug.Log( "corner pos: " + worldPos );
						leftUpCorner = worldPos;
						leftUpCorner.z = 0;

						clearCurrentSelection();
					}

					selectionBoxSizeX = worldPos.x - leftUpCorner.x;
					selectionBoxSizeY = worldPos.y - leftUpCorner.y;
					// Scale is negative when dragging left or down; the box center still sits
					// between the corner and the cursor.
					GUIBox.transform.localScale = new Vector3( selectionBoxSizeX, selectionBoxSizeY, 1f );

					GUIBox.transform.position = new Vector3( leftUpCorner.x + selectionBoxSizeX / 2f, leftUpCorner.y + selectionBoxSizeY / 2f, 0 );

					// Edge-scrolls when the cursor is more than 5.04 units left or right, or 3.6
					// units above or below, the main camera center, so a selection can extend past
					// the screen.
					if( worldPos.x - Camera.main.transform.position.x > 5.04f )
					{
						deltaX = speed;
						deltaX *= Time.deltaTime;
						transform.Translate( deltaX, 0f, 0f );
					}
					else if( worldPos.x - Camera.main.transform.position.x < -5.04f )
					{
						deltaX = -speed;
						deltaX *= Time.deltaTime;
						transform.Translate( deltaX, 0f, 0f );
					}

					if( worldPos.y - Camera.main.transform.position.y < -3.6f )
					{
						deltaY = -speed;
						deltaY *= Time.deltaTime;
						transform.Translate( 0f, deltaY, 0f );
					}
					else if( worldPos.y - Camera.main.transform.position.y > 3.6f )
					{
						deltaY = speed;
						deltaY *= Time.deltaTime;
						transform.Translate( 0f, deltaY, 0f );
					}
				}

				if( isMouseUp )
				{
					Vector3 mousePos = Input.mousePosition;
					Vector3 worldPos = GetComponent<Camera>().ScreenToWorldPoint( mousePos );

					isDragging = false;
					GUIBox.transform.localScale = Vector3.zero;

					// Only editor-layer colliders are tested, and the two corners may come in any
					// order.
					Collider2D[] overlaps = Physics2D.OverlapAreaAll( new Vector2( leftUpCorner.x, leftUpCorner.y ), new Vector2( worldPos.x, worldPos.y ), eidtorLayer );

					Debug.Log( "overlap count: " + overlaps.Length );
					for (int i = 0; i < overlaps.Length; i++)
					{
						CurrentSelection selection = overlaps[i].gameObject.GetComponent<CurrentSelection>();
						if( selection != null )
						{
							DestroyImmediate( selection );
						}

						EditorPrefabInfo info = overlaps[i].gameObject.GetComponent<EditorPrefabInfo>();

						// Only Collectables-layer objects become selected; anything else in the
						// box just loses a stale highlight.
						if( info != null && info.layerType == LayerType.Collectables.ToString() )
						{
							selection = overlaps[i].gameObject.AddComponent<CurrentSelection>();

							currentSelections.Add( overlaps[i].gameObject );
						}
					}
				}

				if( Input.GetKeyDown( KeyCode.G ) )
				{
					if( currentSelections.Count > 0 )
					{
						// The group center is the middle of the selected positions' bounding box,
						// e.g. x values 0.72 and 3.6 give 2.16.
						GameObject GroupGo = new GameObject("Group" + groupId++);
						float positiveXMax = -1000f;
						float positiveYMax = -1000f;
						float negativeXMax = 1000f;
						float negativeYMax = 1000f;
						float newX = 0f;
						float newY = 0f;

						foreach (GameObject go in currentSelections) {
							if( go.transform.position.x > positiveXMax )
							{
								positiveXMax = go.transform.position.x;
							}

							if( go.transform.position.x < negativeXMax )
							{
								negativeXMax = go.transform.position.x;
							}

							if( go.transform.position.y > positiveYMax )
							{
								positiveYMax = go.transform.position.y;
							}

							if( go.transform.position.y < negativeYMax )
							{
								negativeYMax = go.transform.position.y;
							}
						}

						newX = ( positiveXMax + negativeXMax ) / 2f;
						newY = ( positiveYMax + negativeYMax ) / 2f;

						GroupGo.transform.position = new Vector3( newX, newY, 0f );

						foreach (GameObject go in currentSelections) {
							// Reparenting keeps world positions, so the group wraps the originals
							// in place.
							go.transform.parent = GroupGo.transform;
						}

						BoxCollider2D bc = GroupGo.GetComponent<BoxCollider2D>();
						if( !bc )
						{
							bc = GroupGo.AddComponent<BoxCollider2D>();
						}

						GroupGo.layer = LayerMask.NameToLayer( "LevelEditorPrefab" );
						// Collider size comes from the last drag box, taken as absolute values
						// because leftward or downward drags give negative sizes.
						bc.size = new Vector2( Mathf.Abs( selectionBoxSizeX ), Mathf.Abs( selectionBoxSizeY ) );

						clearCurrentSelection();

						// The group itself stays in the scene; its clone becomes the stamp that
						// follows the mouse, with the group's center kept for offsets.
						currentCopyingObject = Instantiate( GroupGo ) as GameObject;
						currentCopyingObjCenter = GroupGo.transform.position;
					}
				}
			}
			else 
			{
				// Without Shift, a left press places CurrentPrefab and a right press removes the
				// object under the cursor.
				if( isMouseDownDown || isMouseDownRight )
				{
					//test if not within UI area
					if( GUIUtility.hotControl == 0 )
					{
						Vector3 mousePos = Input.mousePosition;
						Vector3 worldPos = GetComponent<Camera>().ScreenToWorldPoint( mousePos );
						Debug.Log( "pos: " + worldPos.ToString() );

						// The snapped point is used for placement; the removal raycast below uses
						// the raw mouse point.
						CalculateFixPosition( ref worldPos );

						Debug.Log( "fixed pos: " + worldPos.ToString() );
						if( isMouseDownDown )
						{
							AddNewPrefab( CurrentPrefab, worldPos, 0f );
							canLoad = false;
						}
						else if( isMouseDownRight )
						{
							int levelEditorPrefabLayer = 1 << LayerMask.NameToLayer( "LevelEditorPrefab" );
							// A zero-direction raycast acts as a point test at the cursor, limited
							// to editor prefabs.
							RaycastHit2D hitObject = Physics2D.Raycast( (Vector2)Camera.main.ScreenToWorldPoint( mousePos ), Vector2.zero, 1000f, levelEditorPrefabLayer );

							if( hitObject.collider != null )
							{
								EditorPrefabInfo info = hitObject.collider.gameObject.GetComponent<EditorPrefabInfo>();
								if( info )
								{
									// Objects on other layers are left alone, yet any hit on an
									// editor prefab still marks the level as edited.
									if( info.layerType == CurrentLayer.ToString() )
									{
										info.IsBeingDestroyed();
										RemovePrefab( info );
									}
									canLoad = false;
								}
							}
						}
					}
				}
			}
		}
	}

	//to fix pos to grid
	///arg: worldPos
	private void CalculateFixPosition( ref Vector3 worldPos )
	{
		// Snaps to the center of the 1.44-unit cell holding the point: positive remainders round
		// the quotient up, others truncate toward zero. For example, x 2.0 gives (int)(1.39+1)=2,
		// so 2*1.44-0.72 = 2.16, and x -1.0 gives (int)(-0.69)=0, so -0.72. z is forced to 0.
		float actualWidth = fixedWidth / pixelsToUnit;
		float actualHeight = fixedHeight / pixelsToUnit;

		float moduleX = worldPos.x % actualWidth;
		float newPosX = 0f;
		if( moduleX > 0 )
		{
			newPosX =  ((int)(worldPos.x / actualWidth + 1)) * actualWidth - actualWidth / 2;
		}
		else
		{
			newPosX =  ((int)(worldPos.x / actualWidth)) * actualWidth - actualWidth / 2;
		}

		float moduleY = worldPos.y % actualHeight;
		float newPosY = 0f;
		if( moduleY > 0 )
		{
			newPosY =  ((int)(worldPos.y / actualHeight + 1)) * actualHeight - actualHeight / 2;
		}
		else
		{
			newPosY =  ((int)(worldPos.y / actualHeight)) * actualHeight - actualHeight / 2;
		}
		
		worldPos.x = newPosX;
		worldPos.y = newPosY;
		worldPos.z = 0;
	}

	//add prefab instance to the tracked prefabs
	/// arg: newPrefab, pos (x & y only)
	/// also add to level design list for each layer
	private void AddNewPrefab( GameObject newPrefab, Vector3 pos, float rot )
	{
		Quaternion rotation = Quaternion.Euler( 0, 0, rot );
		string layerStr = CurrentLayer.ToString();
		Dictionary<string, object> prefabInfo = new Dictionary<string, object>();

		string path = string.Empty;
		if( newPrefab )
		{
			path = getAssetPath(newPrefab);
		}
		// Cuts the asset path down to the part after "GameFile/", or else after "Resources/",
		// without extension: "Assets/Resources/Tiles/Rock.prefab" becomes "Tiles/Rock". If neither
		// folder or no extension is found, the full path is kept.
		int startIndex = path.IndexOf( "GameFile" );
		int startTemp = startIndex + 9;
		if( startIndex == -1 ){
			startIndex = path.IndexOf( "Resources" );
			startTemp = startIndex + 10;
		}
		int endIndex = path.LastIndexOf( "." );
		if( startIndex != -1 && endIndex >= startTemp )
		{
			path = path.Substring( startTemp, endIndex - startTemp );
		}

		prefabInfo.Add( "name", path );
		prefabInfo.Add( "xPos", pos.x.ToString() );
		prefabInfo.Add( "yPos", pos.y.ToString() );
		prefabInfo.Add( "zRot", rot.ToString() );

		if( newPrefab != null )
		{
			// Placing on an occupied cell of the same layer destroys the old instance and drops
			// every LevelDesign entry at that position before adding the new one.
			string key = layerStr + pos.x.ToString() + pos.y.ToString();
			if( prefabKeepTrack.ContainsKey( key ) && prefabKeepTrack[key] != null )
			{
				prefabKeepTrack[ key ].GetComponent<EditorPrefabInfo>().IsBeingDestroyed();
				Destroy( prefabKeepTrack[ key ] );

				List<Dictionary<string, object>> temp = new List<Dictionary<string, object>>();
				foreach (Dictionary<string, object> item in LevelDesign[layerStr]) 
				{
					if( item["xPos"].ToString() == pos.x.ToString() && item["yPos"].ToString() == pos.y.ToString() )
					{
					}
					else 
					{
						temp.Add( item );
					}
				}

				LevelDesign[layerStr].Clear();
				LevelDesign[layerStr] = temp;

			}

			GameObject go = GameObject.Instantiate( newPrefab, pos, rotation ) as GameObject;
			// The instance is tagged with its key, layer and position strings, so RemovePrefab and
			// SaveVMOInfo can find its entries later.
			EditorPrefabInfo info = go.AddComponent<EditorPrefabInfo>();
			info.Init( this );
			info.prefabKeeptrackKey = key;
			info.layerType = layerStr;
			info.xPos = pos.x.ToString();
			info.yPos = pos.y.ToString();
			info.prefabPath = path;

			BoxCollider2D collider = go.GetComponent<BoxCollider2D>();
			// Box selection and the right-click raycast find objects only through this collider.
			if( collider.enabled == false )
			{
				collider.enabled = true;
			}

			SpriteRenderer renderer = go.GetComponentInChildren<SpriteRenderer>();

			// Sorting layer and order per layer match the values OnGUI passes to
			// loadLevelContentByLayer, so loaded levels render as edited.
			switch( CurrentLayer )
			{
				case LayerType.BackgroundLayer:
				{
					renderer.sortingLayerName = "Background";
					go.transform.parent = backgroundLayerRoot.transform;
				}
				break;
				case LayerType.ForegroundLayer:
				{
					renderer.sortingLayerName = "Foreground";
					go.transform.parent = foregroundLayerRoot.transform;
				}
				break;
				case LayerType.Collectables:
				{
					renderer.sortingLayerName = "Foreground";
					renderer.sortingOrder = 2;
					go.transform.parent = collectablesLayerRoot.transform;
				}
				break;
				case LayerType.Obstacles:
				{
					renderer.sortingLayerName = "Foreground";
					renderer.sortingOrder = 1;
					go.transform.parent = obstaclesLayerRoot.transform;
				}
				break;
				default:
				break;
			}

			if( prefabKeepTrack.ContainsKey( key ) )
			{
				prefabKeepTrack[ key ] = go;
			}
			else 
			{
				prefabKeepTrack.Add( key, go );
			}

			if( !LevelDesign.ContainsKey( layerStr ) )
			{
				LevelDesign.Add( layerStr, new List<Dictionary<string, object>>() );
			}
			LevelDesign[ layerStr ].Add( prefabInfo );

			// Index of the new entry at the moment it is added.
			info.LevelDesignIndex = LevelDesign[ layerStr ].Count - 1;
		}
	}

	public void RemovePrefab( EditorPrefabInfo info )
	{
		// A key that is absent, or whose object is already gone, leaves LevelDesign unchanged;
		// otherwise every entry at that cell on the layer is dropped, since entries are matched by
		// position strings alone.
		if( prefabKeepTrack.ContainsKey( info.prefabKeeptrackKey ) && prefabKeepTrack[ info.prefabKeeptrackKey ] != null )
		{
			Destroy( prefabKeepTrack[ info.prefabKeeptrackKey ] );

			List<Dictionary<string, object>> temp = new List<Dictionary<string, object>>();
			foreach (Dictionary<string, object> item in LevelDesign[info.layerType]) 
			{
				if( item["xPos"].ToString() == info.xPos && item["yPos"].ToString() == info.yPos )
				{
				}
				else 
				{
					temp.Add( item );
				}
			}

			LevelDesign[info.layerType].Clear();
			LevelDesign[info.layerType] = temp;

			prefabKeepTrack.Remove( info.prefabKeeptrackKey );
		}
	}

	void OnGUI()
	{
		// Save appears only after an edit; Load and Auto Generate Floor appear only before one.
		filenameToEdit = GUI.TextField( new Rect( 10, 10, 200, 20), filenameToEdit, 25 );

		GUI.Label( new Rect( Screen.width / 2, 10, 150, 20 ), CurrentLayer.ToString() );

		if( !canLoad && GUI.Button( new Rect( 10, 70, 50, 30), "Save") )
		{
			string jsonStr = MiniJSON.Json.Serialize( LevelDesign );
			Debug.Log( jsonStr );
			// The file name is the text field plus ".txt", under Application.dataPath in
			// folderName; an existing file is overwritten.
			File.WriteAllText(Application.dataPath + "/" + folderName + "/" + filenameToEdit + ".txt", jsonStr);
		}

		if( canLoad )
		{
			if( GUI.Button( new Rect( 10, 40, 50, 30), "Load" ) ) 
			{
				string text = File.ReadAllText(Application.dataPath + "/" + folderName + "/" + filenameToEdit + ".txt");
				Dictionary<string, object> deserializedContent = MiniJSON.Json.Deserialize( text ) as Dictionary<string, object>;

				// Layers load with the same sorting settings that AddNewPrefab uses.
				loadLevelContentByLayer( deserializedContent, LayerType.BackgroundLayer, backgroundLayerRoot.transform, "Background", 0 );
				loadLevelContentByLayer( deserializedContent, LayerType.ForegroundLayer, foregroundLayerRoot.transform, "Foreground", 0 );
				loadLevelContentByLayer( deserializedContent, LayerType.Collectables, collectablesLayerRoot.transform, "Foreground", 2 );
				loadLevelContentByLayer( deserializedContent, LayerType.Obstacles, obstaclesLayerRoot.transform, "Foreground", 1 );

				canLoad = false;
			}

			if( GUI.Button( new Rect( 10, 100, 120, 30), "Auto Generate Floor") )
			{
				AutoGenerateFloor();
	
				canLoad = false;
			}
		}

		if( GUI.Button( new Rect( 10, 130, 120, 30), "Clear Debug lines" ) )
		{
			// Empties the test player's sampled path, which OnPostRender draws.
			if( TestPlayer )
			{
				TestPlayer.ClearDrawPoints();
			}
		}
	}

	private void loadLevelContentByLayer( Dictionary<string, object> deserializedContent, LayerType whichLayer, Transform rootTransform, string layerName, int sortingOrder )
	{
		// A missing layer key leaves this list empty, so nothing is created; prefabs that fail to
		// load are skipped without a LevelDesign entry.
		List<object> layerContent = new List<object>();
		if( deserializedContent.ContainsKey( whichLayer.ToString() ) )
		{
			layerContent = deserializedContent[ whichLayer.ToString() ] as List<object>;
		}

		for( int i = 0; i < layerContent.Count; i++ )
		{
			Dictionary<string, object> objectInfo = layerContent[i] as Dictionary<string, object>;
			Debug.Log( whichLayer.ToString() + ": " + objectInfo["name"] );
			GameObject prefab = ResourceCenter.LoadFromAssetDatabase( objectInfo["name"].ToString() ) as GameObject;
			if( prefab != null )
			{
				float toCreateX = float.Parse( objectInfo["xPos"].ToString() );
				float toCreateY = float.Parse( objectInfo["yPos"].ToString() );
				float toCreateRotZ = float.Parse( objectInfo["zRot"].ToString() );

				GameObject backgroundGo = GameObject.Instantiate( prefab, new Vector3( toCreateX, toCreateY, 0f), Quaternion.Euler( 0, 0, toCreateRotZ ) ) as GameObject;
				SpriteRenderer renderer = backgroundGo.GetComponentInChildren<SpriteRenderer>();

				renderer.sortingLayerName = layerName;
				renderer.sortingOrder = sortingOrder;

				backgroundGo.transform.parent = rootTransform;

				BoxCollider2D collider = backgroundGo.GetComponent<BoxCollider2D>();
				if( collider.enabled == false )
				{
					collider.enabled = true;
				}

				// Built from the stored strings, so the key matches what AddNewPrefab makes for
				// the same cell.
				string key = whichLayer.ToString() + objectInfo["xPos"].ToString() + objectInfo["yPos"].ToString();

				EditorPrefabInfo info = backgroundGo.AddComponent<EditorPrefabInfo>();
				info.Init( this );
				info.prefabKeeptrackKey = key;
				info.layerType = whichLayer.ToString();
				info.xPos = toCreateX.ToString();
				info.yPos = toCreateY.ToString();
				info.prefabPath = objectInfo["name"].ToString();
				// Moving-obstacle settings saved by SaveVMOInfo are applied; absent keys keep the
				// component's own values.
				VerticalMovingObstacle vmo = backgroundGo.GetComponentInChildren<VerticalMovingObstacle>();
				if( vmo != null )
				{
					if( objectInfo.ContainsKey( "VMOSpeed" ) )
					{
						vmo.movingSpeed = float.Parse( objectInfo[ "VMOSpeed" ].ToString() );
					}
					if( objectInfo.ContainsKey( "VMOStartY" ) )
					{
						vmo.startY = float.Parse( objectInfo[ "VMOStartY" ].ToString() );
					}
					if( objectInfo.ContainsKey( "VMOEndY" ) )
					{
						vmo.endY = float.Parse( objectInfo[ "VMOEndY" ].ToString() );
					}
				}

				if( prefabKeepTrack.ContainsKey( key ) )
				{
					prefabKeepTrack[ key ] = backgroundGo;
				}
				else 
				{
					prefabKeepTrack.Add( key, backgroundGo );
				}		

				if( !LevelDesign.ContainsKey( whichLayer.ToString() ) )
				{
					LevelDesign.Add( whichLayer.ToString(), new List<Dictionary<string, object>>() );
				}
				// The parsed dictionary itself is stored, so extra keys such as the VMO values
				// survive the next save.
				LevelDesign[ whichLayer.ToString() ].Add( objectInfo );

				info.LevelDesignIndex = LevelDesign[ whichLayer.ToString() ].Count - 1;
			}
		}
	}

	public void SaveVMOInfo( EditorPrefabInfo info )
	{
		// Writes an obstacle's speed and Y range into the entry matched by the info's position
		// strings, replacing or adding each key; an entry at that position must already exist in
		// the info's layer.
		Dictionary<string, object> toSaveInfo = LevelDesign[ info.layerType ].Find( item => item["xPos"].ToString() == info.xPos && item["yPos"].ToString() == info.yPos );
		if( toSaveInfo.ContainsKey( "VMOSpeed" ) )
		{
			toSaveInfo[ "VMOSpeed" ] = info.VMOSpeed;
		}
		else 
		{
			toSaveInfo.Add( "VMOSpeed", info.VMOSpeed );
		}

		if( toSaveInfo.ContainsKey( "VMOStartY" ) )
		{
			toSaveInfo[ "VMOStartY" ] = info.VMOStartY;
		}
		else 
		{
			toSaveInfo.Add( "VMOStartY", info.VMOStartY ) ;
		}		

		if( toSaveInfo.ContainsKey( "VMOEndY" ) )
		{
			toSaveInfo[ "VMOEndY" ] = info.VMOEndY;
		}
		else 
		{
			toSaveInfo.Add( "VMOEndY", info.VMOEndY ) ;
		}

	}

	public static EditorPrefabInfo GetComponentInParent( GameObject go )
	{
		// Walks up the hierarchy, returning the first EditorPrefabInfo found; at a root object it
		// returns that object's component, which may be null.
		EditorPrefabInfo info = go.GetComponent<EditorPrefabInfo>();
		if( go.transform.parent == null )
		{
			return info;
		}

		if( info != null )
		{
			return info;
		}

		return GetComponentInParent( go.transform.parent.gameObject );
	}

	private string getAssetPath( GameObject go ){
		// Uses the editor asset database, so this lookup works only inside the Unity editor.
		return UnityEditor.AssetDatabase.GetAssetPath( go );
	}

	void OnPostRender () 
	{
		// Returns early with an error when no material exists.
		if( !mat ) 
		{
			Debug.LogError("Please Assign a material on the inspector");
			return;
		}

		// Draws the test player's path as segments between consecutive samples; fewer than two
		// samples draw nothing, and Debug.DrawLine output shows in the Scene view.
		for (int i = 0; i < TestPlayer.DrawPoints.Count - 1; i++) 
		{
			Vector3 startPos = TestPlayer.DrawPoints[i];
			Vector3 endPos = TestPlayer.DrawPoints[i + 1];

			Debug.DrawLine( startPos, endPos, Color.black );
		}
	}
}
