/*
 * Each frame, sets the alpha of the material colour on this object's renderer and on every child
 * renderer to the alpha field. With onAlpha on, OnGUI draws a scrollbar that edits that field.
 */
using UnityEngine;

public class ControlAlpha : MonoBehaviour
{
    public float alpha = 1f;
    public bool onAlpha;//是否開啟 alpah值 
    private Renderer rend;//檢查控制元件
    private Renderer[] childRenderer;//檢查所有該控制元件底下的子控制元件
    // Use this for initialization
    void Start()
    {

    }

    void OnGUI()
    {
        //選擇開啟 alpha值
        if (onAlpha)
        {
            alpha = GUI.VerticalScrollbar(new Rect(40, 40, 100, 200), alpha, 0.01f, 1.01f, 0);
        }
    }


    // Update is called once per frame
    void Update()
    {
        rend = gameObject.GetComponent<Renderer>();
        childRenderer = gameObject.GetComponentsInChildren<Renderer>();
        //一一控制指定的所有子 mesh 的顏色
        foreach (Renderer r in childRenderer)
        {
            ChangeAlpha(r.material, alpha);
        }
        if (rend != null)
        {
            ChangeAlpha(rend.material, alpha);
        }
    }

    //透明控制的函示
    void ChangeAlpha(Material mat, float alpha)
    {
        Color oldColor = mat.color;
        // Only alpha is replaced; the red, green and blue of the current colour are kept.
        Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, alpha);
        mat.SetColor("_Color", newColor);
    }

}
