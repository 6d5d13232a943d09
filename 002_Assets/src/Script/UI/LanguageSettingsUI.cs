/*
 * Lets the player pick a display language from buttons. Each enable disables the Simplified
 * Chinese, Japanese and Korean buttons, and only Traditional Chinese, English and Thai have
 * handlers here. Every handler follows the same order. It hides this panel, then writes the chosen
 * enum value into the shared StringData.LanguageSettingIndex. Outside the LoginScreen scene it
 * then switches to that scene and calls FBManager.Instance.Init().
 */
using UnityEngine;

public class LanguageSettingsUI : MonoBehaviour 
{
    [SerializeField]
    private UIButton TraditionalChineseBtn;

    [SerializeField]
    private UIButton SimplifiedChineseBtn;

    [SerializeField]
    private UIButton EnglishBtn;

    [SerializeField]
    private UIButton JapaneseBtn;

    [SerializeField]
    private UIButton KoreanBtn;

    [SerializeField]
    private UIButton ThaiBtn;

	void OnEnable()
	{
		// These buttons are switched off on every enable, not once, so they stay disabled whenever
		// the panel is shown again.
		SimplifiedChineseBtn.isEnabled = false;
		JapaneseBtn.isEnabled = false;
		KoreanBtn.isEnabled = false;
	}

	// Use this for initialization
	void Start() 
    {
	
	}
	
	// Update is called once per frame
	void Update() 
    {
	
	}
	
    public void SetTraditionalChinese()
    {
        gameObject.SetActive(false);
        StringData.LanguageSettingIndex = (int)StringData.LanguageDisplayIndex.TraditionalChinese;

        // On the login screen itself only the stored index changes; the scene switch and FB init
        // run only when the panel is opened from another scene.
        if (SceneManager_OLD.Instance.CurrentSceneName != "LoginScreen")
        {
            GameManager.Instance.ChangeToScene("LoginScreen");
            FBManager.Instance.Init();
        }
    }

    public void SetEnglish()
    {
        gameObject.SetActive(false);
        StringData.LanguageSettingIndex = (int)StringData.LanguageDisplayIndex.Engilsh;

        if (SceneManager_OLD.Instance.CurrentSceneName != "LoginScreen")
        {
            GameManager.Instance.ChangeToScene("LoginScreen");
            FBManager.Instance.Init();
        }
    }

    public void SetThai()
    {
        gameObject.SetActive(false);
        StringData.LanguageSettingIndex = (int)StringData.LanguageDisplayIndex.Thai;

        if (SceneManager_OLD.Instance.CurrentSceneName != "LoginScreen")
        {
            GameManager.Instance.ChangeToScene("LoginScreen");
            FBManager.Instance.Init();
        }
    }
}
