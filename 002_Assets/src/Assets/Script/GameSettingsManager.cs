/*
 * Reads three on/off settings stored as strings in PlayerPrefs into static flags, using defaults
 * when a key is unset, and for music also pushes volumes into AudioController. Start applies the
 * music and left/right control settings. The push notification setting is read only when
 * UpdatePushNotificationSettings is called.
 */
using System;
using UnityEngine;

public class GameSettingsManager : UnitySingleton<GameSettingsManager> {

	public static string Key_Music = "gamesetting_music";
	public static bool MusicOn = true;

	public static string Key_PushNotification = "gamesetting_pushnotification";
	public static bool PushNotificationOn = true;

	public static string Key_LeftRightControl = "gamesetting_leftrightcontrol";
	public static bool LeftRightControlOn = false;

	private float musicMaxVolume = 0.5f;

	void Start () {
		UpdateMusicSettings ();
		UpdateLeftRightControlSettings ();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateMusicSettings() {
		// GetString returns an empty string for a missing key, which takes the default branch:
		// music on at musicMaxVolume for both channels.
		string musicOnValue = PlayerPrefs.GetString (Key_Music);
		if (String.IsNullOrEmpty (musicOnValue) == true) {
			AudioController.BGMVolume = musicMaxVolume;
			AudioController.SEVolume = musicMaxVolume;
			MusicOn = true;
		}
		else {
			// Convert.ToBoolean accepts "True" or "False" in any letter case and throws
			// FormatException on any other text.
			bool result = Convert.ToBoolean (musicOnValue);
			MusicOn = result;
			if (result == true) {
				AudioController.BGMVolume = musicMaxVolume;
				AudioController.SEVolume = musicMaxVolume;
			}
			else {
				// Only background music is muted here; SEVolume keeps whatever value it last had.
				AudioController.BGMVolume = 0.0f;
			}
		}
	}

	public void UpdatePushNotificationSettings() {
		string pushOnValue = PlayerPrefs.GetString (Key_PushNotification);
		if (String.IsNullOrEmpty (pushOnValue) == true) {
			PushNotificationOn = true;
		}
		else {
			bool result = Convert.ToBoolean (pushOnValue);
			PushNotificationOn = result;
		}
	}

	public void UpdateLeftRightControlSettings() {
		string leftRightControlingOn = PlayerPrefs.GetString (Key_LeftRightControl);
		if (String.IsNullOrEmpty (leftRightControlingOn) == true) {
			LeftRightControlOn = false;
		}
		else {
			bool result = Convert.ToBoolean (leftRightControlingOn);
			LeftRightControlOn = result;
		}
	}
}
