/*
 * Sets the UILabel text from the string table each time the object is enabled; a later StringNO
 * change shows only after re-enabling, and negative IDs are clamped to zero.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelStringIDSetting : MonoBehaviour
{
    public int StringNO;
    private UILabel _cachLabel;

    private UILabel CachLabel
    {
        get
        {
            if (_cachLabel == null)
                _cachLabel = GetComponent<UILabel>();
            return _cachLabel;
        }
    }

    void OnEnable()
    {
        CachLabel.text = DataTableManager.GetString(StringNO);
    }

    void OnValidate()
    {
        StringNO = Mathf.Max(0, StringNO);
    }
}
