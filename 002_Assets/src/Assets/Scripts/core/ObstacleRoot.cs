/*
 * Holds only the Root reference, which comes from the inspector or the prefab.
 */
using UnityEngine;

/// 放在障礙物的碰撞體上，指向整個障礙物的根物件 (撞飛或摧毀時整個處理)
public class ObstacleRoot : MonoBehaviour
{
    public GameObject Root;
}
