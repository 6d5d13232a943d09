/*
 * Password entry for joining a host: SetPassword ignores label text shorter than six characters;
 * otherwise it connects with that text and hides the panel.
 */
using UnityEngine;

public class MultiplayerPasswordUI : MonoBehaviour {
	
	[SerializeField]
	private UILabel passwordLabel = null;
    [SerializeField]
    private UIInput passwordInputField = null;
	
	private int numOfDigits = 6;

    private void OnEnable()
    {
        // Focuses the input each time the panel is shown.
        passwordInputField.isSelected = true;
    }

    public void SetPassword()
    {
        if (passwordLabel.text.Length < numOfDigits)
        { return; }

        string pass = passwordLabel.text;

        MultiplayerManager.Instance.ConnectToHost(pass);

        base.gameObject.SetActive(false);
    }
}
