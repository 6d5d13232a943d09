/*
 * Stores a prefab name and sorting settings, and on Start spawns that prefab from the
 * CollectablesManager pool at this object's position as its child. InitPrefabInfo must run before
 * Start for its name to be used.
 */
using UnityEngine;

public class CollectableCreater : MonoBehaviour
{
    public string m_prefabName;
    public string m_sortingLayerName;
    public int m_sortingOrder;

    public void InitPrefabInfo(string name,string layerName,int sortingOrder)
    {
        m_prefabName = name;
        m_sortingLayerName = layerName;
        m_sortingOrder = sortingOrder;
    }

	// Use this for initialization
	void Start () {
        GameObjectPoolManager<CollectablesManager>.Instance.SpawnGameObject(m_prefabName,this.transform.position,this.transform);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
