/*
 * Base behaviour for pickups. While the main player has a magnet, Update pulls the pickup toward
 * the player whenever it is inside MagnetSqrRange. TriggerEffect records each NetworkPlayerId so a
 * pickup reacts only once per player. For human players it hides every child renderer, spawns a
 * pooled effect and plays TriggerSound. ResetEffectPosition undoes this by clearing the recorded
 * IDs and re-enabling the renderers, and subclasses call base.TriggerEffect before adding their
 * own reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class Collectable : MonoBehaviour {
	#region Private variables
    #endregion

    #region Serializable variables
    [SerializeField]
    public GameObject TestTriggerEffect;

    [SerializeField]
    public AudioClip TriggerSound;
    #endregion

    #region Public variables
    /// <summary>
    /// 這個物件的特效是否已經被用過 用來防止多人連線時 多次作用
    /// </summary>
    protected List<int> usedID = new List<int>();
    #endregion

    #region Private methods
    /// <summary>
    /// Holds a squared distance, which is why it is compared with MagnetSqrRange rather than a
    /// plain range.
    /// </summary>
    float distanceWithPlayer = 1000;

    float flyingSpeed = 0.2f;
    float flyingAcceleration = 1.0f;

    float AttractedDistance = 5;
    #endregion

    #region Public methods
    protected virtual void Start () {
        if (TestTriggerEffect) {
            TestTriggerEffect.SetActive(false);
        }
	}
	
	// Update is called once per frame
    protected virtual void Update()
    {
        if (LevelEditorControl.IsEditingMode)
        {
            return;
        }

        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null && 
            UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl!=null &&
            UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl.HasMagnet)
        {
            distanceWithPlayer = Vector2.SqrMagnitude(gameObject.transform.position - UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl.transform.position);
            if (distanceWithPlayer < UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl.MagnetSqrRange)
            {
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, UnitySingleton<GameManager>.Instance.MainLevelControl.Player.transform.position, flyingSpeed * Time.deltaTime);
                // Speed grows by flyingAcceleration every frame, not every second, and nothing in
                // this class resets it, so the pull keeps speeding up while the player stays in
                // range.
                flyingSpeed += flyingAcceleration;
            }
        }
    }
    #endregion
    
    public virtual void TriggerEffect(PlayerControl playerControl = null)
    {
        if (!playerControl)
        {
            return;
        }

        // A repeat trigger from the same player ID returns here. This return ends only the base
        // call, not the override that called it.
        if (usedID.Contains(playerControl.NetworkPlayerId))
        {
            return;
        }

        usedID.Add(playerControl.NetworkPlayerId);

        // The NPC's ID is still recorded above, while the renderers stay visible and no effect or
        // sound plays.
        if (playerControl.IsNPC)
        {
            //被NPC和玩家觸發都要清除物件 特效和音效不播放
            return;
        }

        //使用特效
        foreach (Renderer mResender in gameObject.GetComponentsInChildren<Renderer>())
        {
            mResender.enabled = false;
        }

        // Speedboost, Enlarge and Magnet pickups spawn the ItemEffect1 effect; every other pickup
        // spawns circle.
        if(this is Speedboost || this is Enlarge || this is Magnet)
        {
            var effect = GameObjectPoolManager<CollectablesManager>.Instance.SpawnGameObject("ItemEffect1", transform.position, null);
        }
        else
        {
            var effect = GameObjectPoolManager<CollectablesManager>.Instance.SpawnGameObject("circle", transform.position, null);
        }

        AudioController.PlaySE2D(TriggerSound);
    }

    /// <summary>
    /// 回復成預設的特效位置 撿到物品時才會去觸發
    /// </summary>
    public void ResetEffectPosition()
    {
        //被NPC清空之後 Player也需要再次需要此資料 因此需要被清除成為空值
        usedID.Clear();

        foreach (Renderer mResender in gameObject.GetComponentsInChildren<Renderer>())
        {
            mResender.enabled = true;
        }

        if (TestTriggerEffect)
        {
            TestTriggerEffect.transform.localPosition = Vector3.zero;
            TestTriggerEffect.SetActive(false);
        }
    }
}
