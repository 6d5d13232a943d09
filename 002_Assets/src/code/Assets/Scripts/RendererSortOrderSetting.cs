using UnityEngine;

/// 設定底下所有 Renderer 的 sorting layer 與 order (UI 模式與遊戲模式切換用)
public class RendererSortOrderSetting : MonoBehaviour
{
    public void SetSortOrder(string sortingLayerName, int order)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.sortingLayerName = sortingLayerName;
            r.sortingOrder = order;
        }
    }
}
