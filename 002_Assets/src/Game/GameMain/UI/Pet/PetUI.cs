/*
 * Keeps one pooled PetUIModel per skateboard ID under an NGUI UIWrapContent and refreshes them
 * from the player's "SkateBoards" list. Refresh runs on enable and on each "SkateBoards"
 * notification; it creates models only for IDs not seen before, hands every board its data, then
 * sets the wrap index range and sorts children by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetUI : MonoBehaviour
{
    public GameObject SkateboardPrefab;
    private UIWrapContent _wrapContent;
    /// <summary>
    /// Keyed by skateboard ID; entries are added but never removed.
    /// </summary>
    private Dictionary<ushort, PetUIModel> _skateboardUiModels = new Dictionary<ushort, PetUIModel>();

    private void RefreshSkateboardUIModels(List<Skateboard> skateboards)
    {
        foreach (Skateboard skateboard in skateboards)
        {
            PetUIModel skateboardUiModel;
            if (!_skateboardUiModels.TryGetValue(skateboard.ID, out skateboardUiModel))
            {
                GameObject go = Instantiate(SkateboardPrefab);
                go.SetActive(true);
                // Zero-padded names make the alphabetical sort follow ID order for IDs up to 999:
                // ID 7 gives skareboard007, ID 42 gives skareboard042.
                go.name = string.Format("skareboard{0,3:D3}", skateboard.ID);
                go.transform.parent = _wrapContent.transform;
                go.transform.localScale = Vector3.one ;
                // If the prefab lacks PetUIModel, null is stored and that ID is skipped on every
                // later refresh.
                skateboardUiModel = go.GetComponent<PetUIModel>();
                _skateboardUiModels.Add(skateboard.ID, skateboardUiModel);
            }
            if (skateboardUiModel != null)
            {
                skateboardUiModel.SetSkateboardData(skateboard);
            }
        }

        // The index range covers the list: 4 boards give 0..3, while a single board gives min -1
        // and max 0.
        _wrapContent.maxIndex = skateboards.Count - 1;
        if (_wrapContent.maxIndex == 0)
            _wrapContent.minIndex = -1;
        else
            _wrapContent.minIndex = 0;
        _wrapContent.SortAlphabetically();
    }

    private void SkateboardUpdate(object skateboardObj)
    {
        Refresh();
    }

    /// <summary>
    /// Awake runs before OnEnable, so _wrapContent is set before the first Refresh.
    /// </summary>
    private void Awake()
    {
        _wrapContent = GetComponentInChildren<UIWrapContent>();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        Refresh();
        GameManager.Instance.WatchingValue("SkateBoards", new Action<object>(SkateboardUpdate));
    }

    private void OnDisable()
    {
        GameManager.Instance.StopWatchingValue("SkateBoards", new Action<object>(SkateboardUpdate));
    }

    public void Refresh()
    {
        // A missing value, or one that is not a List<Skateboard>, leaves the models untouched.
        List<Skateboard> skateboards = GameManager.Instance.GetPlayerDataValue("SkateBoards") as List<Skateboard>;
        if (skateboards != null)
        {
            RefreshSkateboardUIModels(skateboards);
        }
    }
}
