/*
 * Creates a material from the Custom/Clipview-Sprite shader on first enable and exposes it through
 * GetMaterial. The material gets this object's world-to-local matrix and the clip width and
 * height. The matrix is captured only once, so moving the object later does not change it.
 */
using UnityEngine;

public class CustomClipView:MonoBehaviour  {

	//_CLIPARGS0=1000 1000 0 0  READONLY
	//_CLIPRANGE0 22.39999, 11.59999 100.8 58
	//_ClipMatrix UP, RIGHT, FORWARD, POSITION

    [SerializeField]
	private float ClipWidth = 100;
    [SerializeField]
	private float ClipHeight = 100;

	private Material m_material;

    #region Material

    // Material V1
    private void OnEnable ()
	{
        if (m_material == null)
        {
            m_material = new Material(Shader.Find("Custom/Clipview-Sprite"));
            m_material.SetMatrix("_ClipMatrix", transform.worldToLocalMatrix);
            m_material.SetFloat("_ClipWidth", ClipWidth);
            m_material.SetFloat("_ClipHeight", ClipHeight);
        }
	}

	public Material GetMaterial()
	{
		return m_material;
	}

	void SetClipping (int index, Vector4 cr, Vector2 soft, float angle)
	{
		// Degrees are negated and converted to radians; the shader receives their sine and cosine.
		angle *= -Mathf.Deg2Rad;

		Vector2 v = new Vector2(1000f, 1000f);
		// A softness of zero keeps the default of 1000; otherwise the value is size over softness,
		// so width 100 with softness 10 gives 10.
		if (soft.x > 0f) v.x = cr.z / soft.x;
		if (soft.y > 0f) v.y = cr.w / soft.y;

		// Packs a negated offset and reciprocal size per axis, so cr.z and cr.w must be non-zero.
		m_material.SetVector("_ClipRange0", new Vector4(-cr.x / cr.z, -cr.y / cr.w, 1f / cr.z, 1f / cr.w));
		m_material.SetVector("_ClipArgs0", new Vector4(v.x, v.y, Mathf.Sin(angle), Mathf.Cos(angle)));
	}

    #endregion

	// Update is called once per frame
	void Update () {
	}
}
