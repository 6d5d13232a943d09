/*
 * Debug viewer that lists the configured SpriteRenderers as buttons in a scroll view; clicking one
 * shows its sprite's whole texture at native size beside the list.
 */
using UnityEngine;

public class ShowSpriteTexture : MonoBehaviour
{
    public Texture spriteTexture;

    Vector2 scrollPos;

    public SpriteRenderer[] renderers = new SpriteRenderer[0];

    void Start()
    {
    }

    void Update()
    {

    }

    void OnGUI()
    {
        scrollPos = GUILayout.BeginScrollView(scrollPos);
        foreach (var renderer in renderers)
        {
            if (GUILayout.Button(renderer.name, GUILayout.Width(200)))
            {
                spriteTexture = renderer.sprite.texture;
            }
        }
        GUILayout.EndScrollView();

        // Drawn 200 pixels from the left, matching the button width.
        if (spriteTexture != null)
            GUI.DrawTexture(new Rect(200, 0, spriteTexture.width, spriteTexture.height), spriteTexture);
    }
}
