/*
 * On Start, spawns the flag prefab as a child at this object's origin; a loaded result that isn't
 * a GameObject is skipped.
 */
using UnityEngine;

/// 在終點關卡放上UFO旗子
public class UFOFlagCreater : MonoBehaviour
{
    void Start()
    {
        GameObject flag = Instantiate(ResourceCenter.Load("Prefabs/SpeedRunning2_new/UFO_Flag")) as GameObject;
        if (flag)
        {
            flag.transform.parent = transform;
            flag.transform.localPosition = Vector3.zero;
        }
    }
}
