/*
 * Holds physics layer numbers: two fixed values and six looked up by name when the class is first
 * used.
 */
using UnityEngine;

public static class LayerConst
{
    public const int ENEMY_LAYER = 12;
    public const int PROJECTILE_LAYER = 13;
    /// <summary>
    /// These are static fields, not const, because NameToLayer runs when the type initializes;
    /// Unity returns -1 for a layer name the project does not define.
    /// </summary>
    public static int FLOOR_LAYER = LayerMask.NameToLayer("Floor");
    public static int FLOOR_UP_LAYER = LayerMask.NameToLayer("PlatformUp");
    public static int FLOOR_MID_LAYER = LayerMask.NameToLayer("PlatformMid");
    public static int CHARACTER_BOTTOM_LAYER = LayerMask.NameToLayer("Characters");
    public static int CHARACTER_UP_LAYER = LayerMask.NameToLayer("CharactersOnUpPlatform");
    public static int CHARACTER_MID_LAYER = LayerMask.NameToLayer("CharactersOnMidPlatform");
}
