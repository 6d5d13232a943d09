/*
 * Shows a scrollable list of the player's characters other than the current one, using a
 * UIWrapContent that recycles at most five border views cloned from a serialized template.
 * Enabling sets the title, rebuilds the list and watches the "relaycharacter" and "Characters"
 * values, and disabling stops watching them. Each rebuild copies the character list, removes the
 * current character and sorts the rest by ID. The wrap content then calls OnInitializeItem to bind
 * sorted entries to recycled views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RelaySelectUI : MonoBehaviour
{
    [SerializeField]
    private RelayCharacterBorder original;
    /// <summary>
    /// Pool of item views; the template itself sits at index 0, so it is also a shown item.
    /// </summary>
    private List<RelayCharacterBorder> characters = new List<RelayCharacterBorder>();
    private List<Character> ownCharData;
    private const int ItemMaxViewCount = 5;
    [SerializeField]
    private UIWrapContent WrapContent;
    private const int TitleStringId = 5054;
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UIScrollView scrollView;
    private void Awake()
    {
        if (original)
        {
            characters.Add(original);
        }
        if (WrapContent)
        {
            WrapContent.onInitializeItem = OnInitializeItem;
        }
    }

    private void OnEnable()
    {
        titleLabel.text = DataTableManager.GetString(TitleStringId);
        ReflashContent();
        GameManager.Instance.WatchingValue("relaycharacter", RelaySettingChange);
        GameManager.Instance.WatchingValue("Characters", RelaySettingChange);
        scrollView.ResetPosition();
    }

    private void OnDisable()
    {
        GameManager.Instance.StopWatchingValue("relaycharacter", RelaySettingChange);
        GameManager.Instance.StopWatchingValue("Characters", RelaySettingChange);
    }

    private void ReflashContent()
    {
        ownCharData = new List<Character>(GameManager.Instance.GetPlayerDataValue("Characters") as List<Character>);
        // This count still includes the current character, so one or fewer owned characters leaves
        // nothing else to pick and the UI hides itself.
        if (ownCharData.Count <= 1 && this.gameObject.activeInHierarchy)
        {
            UIManager.Instance.HideUI(UIType.RelaySelectUI);
            return;
        }
        ownCharData.Remove(GameManager.Instance.CurrentCharacter);
        ownCharData.Sort((Character x, Character y) =>
        {
            return x.ID.CompareTo(y.ID);
        });

        if (original)
        {
            // Clones are added only while the pool is smaller than both the entry count and five;
            // e.g. a pool of 1 with 3 entries clones indices 1 and 2.
            if (characters.Count <= ownCharData.Count && characters.Count < ItemMaxViewCount)
            {
                for (int i = characters.Count; i < Mathf.Min(ownCharData.Count, ItemMaxViewCount); i++)
                {
                    characters.Add((RelayCharacterBorder)Instantiate(original));
                    characters[i].transform.parent = original.transform.parent;
                    characters[i].transform.localScale = original.transform.localScale;
                    characters[i].name = original.name + "_" + (i + 1);
                }

                if (WrapContent)
                {
                    WrapContent.maxIndex = ownCharData.Count - 1;
                    // A single entry gives the range -1..0; otherwise it is 0..count-1.
                    WrapContent.minIndex = WrapContent.maxIndex == 0 ? -1 : 0;
                    WrapContent.SortAlphabetically();
                }

            }
            else
            {
                // When the pool does not grow, the existing views refresh themselves instead of
                // being rebound here.
                foreach (RelayCharacterBorder character in characters)
                {
                    character.ReflashContent();
                }
            }

        }
    }

    private void RelaySettingChange(object value)
    {
        ReflashContent();
        if (WrapContent)
        {
            // ReflashContent resets the index range only when it grows the pool, so a watched
            // change always resets it here.
            WrapContent.maxIndex = ownCharData.Count - 1;
            WrapContent.minIndex = WrapContent.maxIndex == 0 ? -1 : 0;
            WrapContent.SortAlphabetically();
        }
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // The pool can outnumber the entries after the list shrinks, so extra views are skipped,
        // and a realIndex past the end binds null.
        if (wrapIndex < ownCharData.Count)
        {
            Character data = realIndex < ownCharData.Count ? ownCharData[realIndex] : null;
            characters[wrapIndex].SetCharacterData(data);
        }
    }
}
