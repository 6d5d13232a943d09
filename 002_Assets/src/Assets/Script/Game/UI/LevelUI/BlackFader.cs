/*
 * Fades a mesh by setting the alpha of all its vertex colours, and activates the object whenever
 * an alpha is applied.
 */
using UnityEngine;

public class BlackFader : MonoBehaviour {

    private Mesh m_Mesh;
    private Vector3[] m_vertices;
    private Color[] m_colors;

    void Start()
    {
        m_Mesh = GetComponent<MeshFilter>().mesh;
        m_vertices = m_Mesh.vertices;

        // A new Color array holds default colours (0,0,0,0), so before any SetAlpha call the mesh
        // is black and transparent.
        m_colors = new Color[m_vertices.Length];
        m_Mesh.colors = m_colors;
    }

	// Update is called once per frame
	void Update () {

    }

    public void SetAlpha(float alpha)
    {
        // The vertex array is filled only in Start, so calls made before Start has run are
        // ignored.
        if (m_vertices == null) 
            return;

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        // Each vertex keeps the RGB it already has on the mesh, and only its alpha is replaced.
        for (int i = 0; i < m_vertices.Length; i++)
        {
            Color c = m_Mesh.colors[i];
            c.a = alpha;
            m_colors[i] = c;
        }
        m_Mesh.colors = m_colors;
    }
}
