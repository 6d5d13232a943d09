/*
 * Shows a preview model of the current player character under this object, rebuilt whenever the
 * game manager reports a change to "character" or "skateboard". Each rebuild destroys the previous
 * preview and parents a new one at the local origin, scaled by PlayerScale. It also clears the
 * preview's Ground, Sprint and Run flags and gives it this object's layer and sorting layer.
 */
using System;
using UnityEngine;

public class CharacterPreviewer : MonoBehaviour
{
    private GroupAnimatorControl currentCharacter;
    public float PlayerScale = 1f;
    public int sortLayerID;


    private void Awake()
    {
        if (!Application.isPlaying)
        {
            return;
        }
    }

    // Use this for initialization
    private void Start()
    {
        UnitySingleton<GameManager>.Instance.WatchingValue("character", CharacterChanged);
        UnitySingleton<GameManager>.Instance.WatchingValue("skateboard", CharacterChanged);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnEnable()
    {
        if (currentCharacter != null)
        {
            UnityEngine.Object.Destroy(currentCharacter.gameObject);
        }

        // The preview may come back null, and then only the sorting-layer pass below runs.
        currentCharacter = PlayerControlGenerater.GetCurrentPlayerPreview();
        if (currentCharacter != null)
        {
            currentCharacter.transform.parent = transform;
            currentCharacter.transform.localPosition = Vector3.zero;
            // Multiplies rather than assigns, so the prefab's own scale is kept; a prefab at 0.5
            // with PlayerScale 2 ends at 1.
            currentCharacter.transform.localScale *= PlayerScale;
            currentCharacter.SetBool("Ground", false);
            currentCharacter.SetBool("Sprint", false);
            currentCharacter.SetBool("Run", false);
            NGUITools.SetLayer(currentCharacter.gameObject, gameObject.layer);
        }
        // Includes inactive children, so renderers enabled later already carry the sorting layer.
        foreach (var currentRenderer in gameObject.GetComponentsInChildren<Renderer>(true))
        {
            currentRenderer.sortingLayerID = sortLayerID;
        }
    }

    private void CharacterChanged(object o)
    {
        OnEnable();
    }

    /// <summary>
    /// Re-applies the sorting layer when sortLayerID is edited in the inspector.
    /// </summary>
    private void OnValidate()
    {
        foreach (var currentRenderer in gameObject.GetComponentsInChildren<Renderer>(true))
        {
            currentRenderer.sortingLayerID = sortLayerID;
        }
    }
}
