/*
 * Returns an object to the CollectablesManager pool once its renderer is no longer seen by any
 * camera. Depending on recycleTargetType, it recycles the object itself, its parent or an assigned
 * target.
 */
using UnityEngine;

public class AutoInvisibleRecycle : MonoBehaviour
{
	public enum RecycleTargetTypes
	{
		Self,
		Parent,
		AssignTarget,
	}
		
	public RecycleTargetTypes recycleTargetType;
	public GameObject target;
	
    private void OnBecameInvisible()
    {
        // Skipped when the object is already inactive in the hierarchy, so an object that is out
        // of the scene is not pooled again.
        if (this.gameObject.activeInHierarchy)
        {
            switch (this.recycleTargetType)
            {
                case RecycleTargetTypes.Self:
                    GameObjectPoolManager<CollectablesManager>.Instance.RecycleGameObject(this.gameObject);
                    break;
                case RecycleTargetTypes.Parent:
                    // Parent and AssignTarget fall back to recycling this object when there is no
                    // parent or no target assigned.
                    if (this.transform.parent)
                        GameObjectPoolManager<CollectablesManager>.Instance.RecycleGameObject(this.transform.parent.gameObject);
                    else
                        GameObjectPoolManager<CollectablesManager>.Instance.RecycleGameObject(this.gameObject);
                    break;
                case RecycleTargetTypes.AssignTarget:
                    if (this.target)
                        GameObjectPoolManager<CollectablesManager>.Instance.RecycleGameObject(this.target);
                    else
                        GameObjectPoolManager<CollectablesManager>.Instance.RecycleGameObject(this.gameObject);
                    break;
            }
        }
    }
}
