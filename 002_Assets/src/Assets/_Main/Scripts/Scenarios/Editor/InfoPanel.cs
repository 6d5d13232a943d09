/*
 * Holds editor data for one placed prefab (position, layer, path and the moving-platform VMO
 * settings) and reports to the editor control passed to Init, both when it is destroyed and when
 * its VMO values change.
 */
using UnityEngine;

public class EditorPrefabInfo : MonoBehaviour {
	public string xPos = string.Empty;
	public string yPos = string.Empty;
	public string layerType = string.Empty;
	public string prefabKeeptrackKey = string.Empty;
	public string prefabPath = string.Empty;
	public int LevelDesignIndex = 0;


	// VMO处理属性
	public float VMOSpeed = 0;
	public float VMOStartY = 0;
	public float VMOEndY = 0;

	private bool m_isBeingDestroyed = false;
	private LevelEditorControl m_EditorControl = null;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Init(LevelEditorControl editorControl) {
		m_EditorControl = editorControl;
	}

	/// <summary>
	/// Call this before the editor itself destroys the object, so that OnDestroy does not ask the
	/// editor to remove it a second time.
	/// </summary>
	public void IsBeingDestroyed() {
		m_isBeingDestroyed = true;
	}

	void OnDestroy() {
		if (m_EditorControl && !m_isBeingDestroyed) {
			m_EditorControl.RemovePrefab(this);
		}
	}

	/// <summary>
	/// 保存Panel的VMO信息到编辑器中
	/// </summary>
	/// <param name="speed">平台速度</param>
	/// <param name="startY">起点Y坐标</param>
	/// <param name="endY">终点Y坐标</param>
	public void SaveVMOInfo(float speed, float startY, float endY) {
		VMOSpeed = speed;
		VMOStartY = startY;
		VMOEndY = endY;
		// Init must have run first, because the editor control is used here without a null check.
		m_EditorControl.SaveVMOInfo(this);
	}
}
