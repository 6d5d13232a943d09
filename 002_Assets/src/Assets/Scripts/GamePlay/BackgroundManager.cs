/*
 * Replaces the parallax background prefab either at once or through a fade driven by Update.
 * StartLoadingPic starts the FadeOutToBlack state, where the fader alpha rises by deltaTime each
 * frame; past 1 it enters Loading, which instantiates the new prefab and switches to
 * FadeInToWhite, where alpha falls back to 0 and the state returns to Normal. NextBackground steps
 * an index through ObstacleDebut rows 1 to 12 and fades to that row's background.
 */
using UnityEngine;

public class BackgroundManager : UnitySingleton<BackgroundManager>
{
	private enum LoadPicState
	{
		FadeOutToBlack,
		Loading,
		FadeInToWhite,
		Normal
	}
	private LoadPicState m_currentLoadPicState = LoadPicState.Normal;
	/// <summary>
	/// Shared by both fade directions; at a rate of 1 per second each fade lasts about one second.
	/// </summary>
	private float screenFaderAlpha = 0f;
	private string m_currentLoadingPicName = string.Empty;
	private bool m_isLoadingPic = false;
	public ParallaxScrollingControl BackgroundPrefab = null;
	
	public BlackFader BlackFader;
	private ushort currentBackgroundIndex = 0;
	private const int totalBackgroundCount = 12;
	
	public string CurrentBackground
	{
		get {
			return m_currentLoadingPicName;
		}
	}
	
	private void Start()
	{
		currentBackgroundIndex = 0;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if(m_currentLoadPicState == LoadPicState.FadeOutToBlack)
		{
			BlackFader.SetAlpha(screenFaderAlpha);
			screenFaderAlpha += Time.deltaTime * 1f;
			if (screenFaderAlpha > 1.0f) {
				m_currentLoadPicState = LoadPicState.Loading;
			}
		}
		else if(m_currentLoadPicState == LoadPicState.Loading)
		{
			if(!m_isLoadingPic)
			{
				loadPicture(m_currentLoadingPicName);// blackfader is one, load resource,
			}
		}
		else if(m_currentLoadPicState == LoadPicState.FadeInToWhite)
		{
			BlackFader.SetAlpha(screenFaderAlpha);
			screenFaderAlpha -= Time.deltaTime * 1f;
			if (screenFaderAlpha < 0f) {
				m_currentLoadPicState = LoadPicState.Normal;
				screenFaderAlpha = 0f;
			}
		}
	}
	
	public void StartLoadingPic(string picName)
	{
		m_currentLoadPicState = LoadPicState.FadeOutToBlack;
		m_currentLoadingPicName = picName;
	}
	
	/// <summary>
	/// backgroundID is a row key into the ObstacleDebut table. The prefab is reloaded only when
	/// that row's background name differs from the current one, or when none is loaded; scrolling
	/// is restarted either way.
	/// </summary>
	public void LoadPicImmediately(ushort backgroundID)
	{
		ObstacleDebutData obstacleDebutData = DataTableManager.GetData(EnumDataTables.ObstacleDebut, backgroundID) as ObstacleDebutData;
		string bgID = obstacleDebutData.backgroundID;
		if(!string.IsNullOrEmpty(m_currentLoadingPicName))
		{
			if(m_currentLoadingPicName != bgID)
			{
				currentBackgroundIndex = backgroundID;
				m_currentLoadingPicName = bgID;
				loadPicture(m_currentLoadingPicName);// blackfader is one, load resource,
			}
		}
		else
		{
			currentBackgroundIndex = backgroundID;
			m_currentLoadingPicName = bgID;
			loadPicture(m_currentLoadingPicName);// blackfader is one, load resource,
		}
		StartScroll();
	}
	
	private void loadPicture(string picName)
	{
		m_isLoadingPic = true;
		if(BackgroundPrefab != null)
			Destroy(BackgroundPrefab.gameObject);
		// The new prefab comes from "Prefabs/BackgroundLayer/" plus picName, replaces any earlier
		// instance, and is parented here at local z = 10.
		GameObject go = Instantiate(ResourceCenter.Load("Prefabs/BackgroundLayer/" + picName)) as GameObject;
		go.transform.parent = this.gameObject.transform;
		Vector3 pos = Vector3.zero;
		pos.z = 10f;
		go.transform.localPosition = pos;
		BackgroundPrefab = go.GetComponent<ParallaxScrollingControl>();
		// Also reached from LoadPicImmediately. With alpha at 0, the first FadeInToWhite frame
		// pushes it below 0, and the state returns to Normal on that same frame.
		m_currentLoadPicState = LoadPicState.FadeInToWhite;
		m_isLoadingPic = false;
	}
	
	public void StopScroll()
	{
		BackgroundPrefab.StopScroll();
	}
	
	public void StartScroll()
	{
		BackgroundPrefab.StartScroll();
	}
	
	public void DestroyBackground()
	{
		if(BackgroundPrefab != null)
		{
			// Clearing the name makes the next LoadPicImmediately always reload.
			m_currentLoadingPicName = string.Empty;
			Destroy(BackgroundPrefab.gameObject);
		}
	}
	
	public void ScrollSpeedRateChange(float rate)
	{
		if(BackgroundPrefab)
			BackgroundPrefab.ScrollSpeedRateChange(rate);
	}
	
	public void NextBackground()
	{
		// Wraps around after the last row: 12 becomes 13, which exceeds 12, so it resets to 1.
		// Index 0 is only ever used before the first call.
		currentBackgroundIndex++;
		if(currentBackgroundIndex > totalBackgroundCount)
			currentBackgroundIndex = 1;
		ObstacleDebutData obstacleDebutData = DataTableManager.GetData(EnumDataTables.ObstacleDebut, currentBackgroundIndex) as ObstacleDebutData;
		if(obstacleDebutData != null)
			StartLoadingPic(obstacleDebutData.backgroundID);
	}
}
