/*
 * Hands a tutorial event to the TutorialManager the first time the player's character enters this
 * trigger area, along with the follow-up events queued after it.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class TutorialTrigger : MonoBehaviour {

    public TutorialManager.TutorialEvent TriggerEvent;
    public TutorialManager.ObserverEventTrigger[] SequenceEvent; 
    
	// Use this for initialization
	void Start () {
        // The collider is made a trigger at start so the player passes through it and
        // OnTriggerEnter2D fires instead of a collision.
        GetComponent<Collider2D>().isTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other)
    {
        if (!this.enabled)
            return;
        if (!other.GetComponent<PlayerControl>())
            return;

        // Disabling the component makes the trigger one-shot, because the enabled check above then
        // rejects every later entry.
        this.enabled = false;

        TutorialManager.TutorialEventTrigger(TriggerEvent, SequenceEvent);
    }
}
