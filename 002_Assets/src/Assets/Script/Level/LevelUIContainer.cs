/*
 * Keeps the level UI references alive across scene loads and registers itself with UIManager on
 * Awake, so other code can reach them.
 */
using UnityEngine;

public class LevelUIContainer : MonoBehaviour {

	[SerializeField]
	public GameObject LevelUI;
	
	[SerializeField]
	public GameObject MultiPlayerLevelUI;
	
	[SerializeField]
	public DamageRedEffect DamageRed;
	
	[SerializeField]
	public TutorialDialogueUI TutorialDialogueUI;

	public void Awake() {
		DontDestroyOnLoad(this);

		UnitySingleton<UIManager>.Instance.LevelUIContainer = this;
	}
}
