/*
 * Loads all sprites under a Resources path once and finds one by name through a parallel name
 * array; an unknown name gives index -1, which throws on the sprite lookup.
 */
using System;
using UnityEngine;

public class SpriteCollection
{
    private Sprite[] sprites;
    private string[] names;
 
    public SpriteCollection(string spritesheet)
    {
        sprites = Resources.LoadAll<Sprite>(spritesheet);
        names = new string[sprites.Length];
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = sprites[i].name;
        }
    }
 
    public Sprite GetSprite(string name)
    {
        return sprites[Array.IndexOf(names, name)];
    }
}
