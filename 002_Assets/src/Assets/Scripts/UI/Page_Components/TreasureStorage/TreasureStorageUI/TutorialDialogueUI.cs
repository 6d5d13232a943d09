/*
 * Runs the tutorial overlay. It has a dialogue box (floor sprite, icon and tutor name) with text,
 * a skip button with a down arrow, and a guide arrow. The arrow can be placed by hand or aimed at
 * a focus object. Awake records the floor sprite's starting size, and OnEnable sets the tutor name
 * and caches the UI camera for this layer. ShowTutorialDialogue resets the box to that size and
 * then either hides the box or fills it from the string table. It resizes the box when the
 * player's screen position falls in a given region, and places the arrow on the focus object's
 * corner nearest the screen centre, in UI space.
 */
using UnityEngine;

public class TutorialDialogueUI : MonoBehaviour
{
    private const int TutorNameStringId = 4741;

    [SerializeField]
    private UILabel DialogueLabel;

    [SerializeField]
    private UIButton SkipButton;

    [SerializeField]
    private UISprite DownArrow;

    [SerializeField]
    private UISprite TutorName;

    [SerializeField]
    private UISprite FloorSprite;

    [SerializeField]
    private UISprite IconSprite;

    [SerializeField]
    private UISprite GuideLineArrow;

    [SerializeField]
    private UILabel TutorNameLabel;

    /// <summary>
    /// Taken in Awake before any resize, so every ShowTutorialDialogue call starts from the same
    /// size. It stays zero if FloorSprite is unset.
    /// </summary>
    private Vector2 defaultDialogSize;
    private Camera uiCamera;

    void OnEnable()
    {
        TutorNameLabel.text = DataTableManager.GetString(TutorNameStringId);

        // Left unset when no UICamera handles this layer; ShowTutorialDialogue searches again
        // before using it.
        UICamera UIcam = UICamera.FindCameraForLayer(this.gameObject.layer);
        if (UIcam)
        {
            uiCamera = UIcam.cachedCamera;
        }
    }

    void Awake()
    {
        if (FloorSprite)
        {
            defaultDialogSize = new Vector2(FloorSprite.width, FloorSprite.height);
        }
    }

    void Update ()
    {
	    
	}

    /// <summary>
    /// Hides the box parts and the guide arrow. DialogueLabel, DownArrow and the skip button are
    /// left as they are.
    /// </summary>
    public void HideAllSprite()
    {
        FloorSprite.gameObject.SetActive(false);
        IconSprite.gameObject.SetActive(false);
        TutorName.gameObject.SetActive(false);
        GuideLineArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the box parts without the guide arrow and sets the text as given, with no string-table
    /// lookup.
    /// </summary>
    public void SetDialogueText(string text)
    {
        FloorSprite.gameObject.SetActive(true);
        IconSprite.gameObject.SetActive(true);
        TutorName.gameObject.SetActive(true);

        DialogueLabel.text = text;
    }

    public void DisableSkipButton()
    {
        SkipButton.isEnabled = false;
        DownArrow.gameObject.SetActive(false);
    }

    public void EnableSkipButton()
    {
        SkipButton.isEnabled = true;
        DownArrow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Manual placement in parent-local space. Each flip sets that scale axis to -1 to mirror the
    /// sprite, so flipX alone gives scale (-1, 1, 1).
    /// </summary>
    public void ShowGuideArrow(bool flipX, bool flipY, float posX, float posY)
    {
        GuideLineArrow.gameObject.SetActive(true);
        GuideLineArrow.gameObject.transform.localPosition = new Vector3(posX, posY, 0);

        Vector3 scale = Vector3.one;

        if (flipX) scale.x = -1;

        if (flipY) scale.y = -1;

        GuideLineArrow.gameObject.transform.localScale = scale;
    }

    public void ShowTutorialDialogue(int stringID, GameObject focusObject, Camera focusObjectRenderCamera)
    {
        gameObject.SetActive(true);

        if (!uiCamera)
        {
            UICamera UIcam = UICamera.FindCameraForLayer(this.gameObject.layer);
            if (UIcam)
            {
                uiCamera = UIcam.cachedCamera;
            }
        }
        // Resets to the recorded size first, so the height growth below never builds up over
        // repeated calls.
        FloorSprite.width = (int)defaultDialogSize.x;
        FloorSprite.height = (int)defaultDialogSize.y;
        // A stringID of 0 hides the box parts and the down arrow and leaves the label text
        // unchanged.
        if (stringID == 0)
        {
            FloorSprite.gameObject.SetActive(false);
            IconSprite.gameObject.SetActive(false);
            TutorName.gameObject.SetActive(false);
            DownArrow.gameObject.SetActive(false);
        }
        else
        {
            FloorSprite.gameObject.SetActive(true);
            IconSprite.gameObject.SetActive(true);
            TutorName.gameObject.SetActive(true);
            DownArrow.gameObject.SetActive(true);
            DialogueLabel.text = DataTableManager.GetString(stringID);

            var player = UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl;
            // Maps the player's position to screen space through Camera.main and then into UI
            // world space through uiCamera, so it can be compared with the floor sprite's world
            // corners.
            Vector3 playerUIPosition = uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(player.transform.position));
            // In NGUI, worldCorners[3] is the bottom-right corner. If the player is left of that
            // corner and above it, the box is set to 300 wide and grows by the label's overflow,
            // with a floor of zero. A printed height of 120 against a label height of 80 adds 40.
            if (playerUIPosition.x < FloorSprite.worldCorners[3].x && playerUIPosition.y > FloorSprite.worldCorners[3].y)
            {
                FloorSprite.width = 300;
                FloorSprite.height += (int)Mathf.Max(0, DialogueLabel.printedSize.y - DialogueLabel.height);
            }
        }

        // Both the focus object and its camera must be set; otherwise the guide arrow is hidden.
        if (focusObject && focusObjectRenderCamera)
        {
            Vector3 pos = focusObjectRenderCamera.WorldToScreenPoint(focusObject.transform.position);
            Vector3 flipFactor = Vector3.one;
            // Chooses the arrow direction from the screen half the focus object is in: the right
            // half gives x = 1 and the left half x = -1; the top half gives y = -1 and the bottom
            // half y = 1. Screen.width / 2 uses integer division.
            flipFactor.x = pos.x > Screen.width / 2 ? 1 : -1;
            flipFactor.y = pos.y > Screen.height / 2 ? -1 : 1;

            Vector3 corner = Vector3.zero;

            // Starts as a zero-size box at the object's position. A UIWidget replaces it with the
            // widget's bottom-left to top-right corners. Otherwise it grows to hold every child
            // renderer and still includes the starting point.
            Bounds b = new Bounds(focusObject.transform.position, Vector3.zero);

            UIWidget widget = focusObject.GetComponent<UIWidget>();

            if(widget)
            {
                b.SetMinMax(widget.worldCorners[0], widget.worldCorners[2]);
            }
            else
            {
                Renderer[] childRenderers = focusObject.GetComponentsInChildren<Renderer>();

                foreach (Renderer renderer in childRenderers)
                {
                    b.SetMinMax(Vector3.Min(renderer.bounds.min, b.min), Vector3.Max(renderer.bounds.max, b.max));
                }
            }

            ///Calculate Pivot
            if (flipFactor.x > 0)
            {
                // An object on the right half is marked at its left edge, and one on the left half
                // at its right edge. This is the edge facing the screen centre.
                corner.x = b.min.x;
            }
            else
            {
                corner.x = b.max.x;
            }
            
            // An object on the bottom half is marked at its top edge, and one on the top half at
            // its bottom edge.
            if (flipFactor.y > 0)
            {
                corner.y = b.max.y;
            }
            else
            {
                corner.y = b.min.y;
            }

            // When the focus object uses another camera, the corner goes through screen space into
            // uiCamera's world. With the same camera it is already in UI world space.
            if (uiCamera != focusObjectRenderCamera)
            {
                corner = uiCamera.ScreenToWorldPoint(focusObjectRenderCamera.WorldToScreenPoint(corner));
            }
                /// Flip UI nguide linerelative to the pivot to ensure the arrow is always pointing ot the focus object
                switch (GuideLineArrow.pivot)
                {
                    // The two switches run independently, so a TopLeft pivot inverts both axes.
                    // Center, Right, Bottom and BottomRight pivots keep the factors as computed.
                    case UIWidget.Pivot.BottomLeft:
                    case UIWidget.Pivot.Left:
                    case UIWidget.Pivot.TopLeft:
                        flipFactor.x *= -1;
                        break;
                }

                switch (GuideLineArrow.pivot)
                {
                    case UIWidget.Pivot.TopLeft:
                    case UIWidget.Pivot.Top:
                    case UIWidget.Pivot.TopRight:
                        flipFactor.y *= -1;
                        break;
                }

            // Each component of flipFactor is ±1, so this only mirrors the arrow, and z stays 1.
            GuideLineArrow.transform.localScale = flipFactor;

            GuideLineArrow.transform.position = corner;
            // Casting through Vector2 drops z, so after placing the arrow in world space its local
            // z is set to 0 on the parent's plane.
            GuideLineArrow.transform.localPosition = (Vector2)GuideLineArrow.transform.localPosition;
            GuideLineArrow.gameObject.SetActive(true);
        }
        else
        {
            GuideLineArrow.gameObject.SetActive(false);
        }
    }
}
