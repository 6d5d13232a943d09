/*
 * A settings panel whose toggles each flip a static flag on GameSettingsManager, save it to
 * PlayerPrefs as the bool's string form ("True" or "False") and redraw the matching toggle. Each
 * Refresh method maps on to state 0 and off to state 1 of a MultiStateSprite. It then writes ON or
 * OFF into the child label and copies the current state's sprite name into the child button's
 * normalSprite, so the idle button matches the state. OnEnable redraws the music and left/right
 * toggles and the version label. The push-notification toggle is redrawn only after its own button
 * is pressed. Music changes are also passed to UpdateMusicSettings.
 */
using UnityEngine;

public class GameSettingsUI : MonoBehaviour {

	[SerializeField]
	private MultiStateSprite MusicToggle;
	[SerializeField]
	private MultiStateSprite PushNotificationToggle;

	[SerializeField]
	private MultiStateSprite LeftRightControlToggle;

	[SerializeField]
	private UILabel GameVersionLabel;

	[SerializeField]
	private UIButton LowSpecSettingBtn;

	[SerializeField]
	private UIButton CouponBtn;

	[SerializeField]
	private UIButton NoticesBtn;

	[SerializeField]
	private UIButton TutorialBtn;

	[SerializeField]
	private UIButton CustomerSupportBtn;
	
	[SerializeField]
	private UIButton LanguageSettingBtn;

	/// <summary>
	/// Label texts written by all three Refresh methods.
	/// </summary>
	private string ButtonOnString = "ON";
	private string ButtonOffString = "OFF";

	void OnEnable()
	{
		RefreshMusicButton();
		RefreshLeftRightControlButton();

		GameVersionLabel.text = "Game Version " + GLOBALCONST.APP_VERSION;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void MusicOnOff()
	{
		GameSettingsManager.MusicOn = !GameSettingsManager.MusicOn;
		// The key comes from GameSettingsManager, so whatever loads the setting must read this
		// same key and string form.
		PlayerPrefs.SetString(GameSettingsManager.Key_Music, GameSettingsManager.MusicOn.ToString());
		RefreshMusicButton();
		// Runs after the flag is flipped, so the music update sees the new value.
		UnitySingleton<GameSettingsManager>.Instance.UpdateMusicSettings();
	}

	void RefreshMusicButton()
	{
		if(GameSettingsManager.MusicOn)
		{
			MusicToggle.SetState(0);
			var buttonLabel = MusicToggle.gameObject.GetComponentInChildren<UILabel>();
			buttonLabel.text = ButtonOnString;

			var button = MusicToggle.gameObject.GetComponentInChildren<UIButton>();
			// States is indexed by CurrentState, so this line must follow SetState to pick up the
			// sprite that was just chosen.
			button.normalSprite = MusicToggle.States[MusicToggle.CurrentState];
		}
		else
		{
			MusicToggle.SetState(1);
			var buttonLabel = MusicToggle.gameObject.GetComponentInChildren<UILabel>();
			buttonLabel.text = ButtonOffString;

			var button = MusicToggle.gameObject.GetComponentInChildren<UIButton>();
			button.normalSprite = MusicToggle.States[MusicToggle.CurrentState];
		}
	}

	public void PushNotificationOnOff()
	{
		GameSettingsManager.PushNotificationOn = !GameSettingsManager.PushNotificationOn;
		// Saved before the redraw. Unlike music, no manager update follows this toggle.
		PlayerPrefs.SetString(GameSettingsManager.Key_PushNotification, GameSettingsManager.PushNotificationOn.ToString());
		RefreshPNButton();
	}

	void RefreshPNButton()
	{
		if(GameSettingsManager.PushNotificationOn)
		{
			PushNotificationToggle.SetState(0);
			var buttonLabel = PushNotificationToggle.gameObject.GetComponentInChildren<UILabel>();
			buttonLabel.text = ButtonOnString;
			
			var button = PushNotificationToggle.gameObject.GetComponentInChildren<UIButton>();
			button.normalSprite = PushNotificationToggle.States[PushNotificationToggle.CurrentState];
		}
		else
		{
			PushNotificationToggle.SetState(1);
			var buttonLabel = PushNotificationToggle.gameObject.GetComponentInChildren<UILabel>();
			buttonLabel.text = ButtonOffString;
			
			var button = PushNotificationToggle.gameObject.GetComponentInChildren<UIButton>();
			button.normalSprite = PushNotificationToggle.States[PushNotificationToggle.CurrentState];
		}
	}

	public void LeftRightControlOnOff()
	{
		GameSettingsManager.LeftRightControlOn = !GameSettingsManager.LeftRightControlOn;
		// Same save-then-redraw order as the other toggles.
		PlayerPrefs.SetString(GameSettingsManager.Key_LeftRightControl, GameSettingsManager.LeftRightControlOn.ToString());
		RefreshLeftRightControlButton();
	}
	
	void RefreshLeftRightControlButton()
	{
		if(GameSettingsManager.LeftRightControlOn)			
		{
			LeftRightControlToggle.SetState(0);
			var buttonLabel = LeftRightControlToggle.gameObject.GetComponentInChildren<UILabel>();
			buttonLabel.text = ButtonOnString;
			
			var button = LeftRightControlToggle.gameObject.GetComponentInChildren<UIButton>();
			button.normalSprite = LeftRightControlToggle.States[LeftRightControlToggle.CurrentState];
		}
		else
		{
			LeftRightControlToggle.SetState(1);
			var buttonLabel = LeftRightControlToggle.gameObject.GetComponentInChildren<UILabel>();
			buttonLabel.text = ButtonOffString;
			
			var button = LeftRightControlToggle.gameObject.GetComponentInChildren<UIButton>();
			button.normalSprite = LeftRightControlToggle.States[LeftRightControlToggle.CurrentState];
		}
	}
}
