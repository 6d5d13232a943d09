/*
 * Shows every skateboard in the data table as a wiki entry in an NGUI UIGrid, rebuilt each time
 * the view is enabled. Models are pooled and only grow: the pool is topped up to the table's row
 * count, and each model is detached, given its row's data or null, renamed and re-added. The grid
 * is then sorted by name and repositioned.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetWikiUI : MonoBehaviour
{
    public GameObject WikiModelPrefab;

    private UIGrid _grid;
    private List<PetWikiModel> _petWikiModels = new List<PetWikiModel>();

    private void Awake()
    {
        _grid = GetComponentInChildren<UIGrid>();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        IList<object> skateboardDatas = DataTableManager.GetAllDataOfOneType(EnumDataTables.Skateboard);

        if (_petWikiModels.Count < skateboardDatas.Count)
        {
            // Creates only the shortfall, e.g. 12 rows and 9 models adds 3.
            for (int i = 0, length = skateboardDatas.Count - _petWikiModels.Count; i < length; i++)
            {
                GameObject go = GameObject.Instantiate(WikiModelPrefab) as GameObject ;
                PetWikiModel model = go.GetComponent<PetWikiModel>();
                _petWikiModels.Add(model);
            }
        }
        int index = 0;
        foreach (PetWikiModel model in _petWikiModels)
        {
            _grid.RemoveChild(model.transform);
            SkateboardData data = index < skateboardDatas.Count ? skateboardDatas[index] as SkateboardData : null;
            // Names follow row order: ID 5 becomes wiki005, and a model beyond the table gets
            // index plus 100, e.g. index 14 gives wiki114, with null data.
            model.name = index < skateboardDatas.Count ? string.Format("wiki{0,3:D3}", data.ID) : string.Format("wiki{0,3:D3}", index + 100);
            model.SetSkateBoardData(data);
            _grid.AddChild(model.transform);
            model.transform.localPosition = Vector3.zero;
            model.transform.localScale = Vector3.one;
            index++;
        }
        _grid.sorting = UIGrid.Sorting.Alphabetic;
        _grid.Reposition();
    }
}
