/*
 * Builds a group of pickups from a JSON text resource named by JsonName under CollectableJson.
 * Each entry's xPos, yPos and prefabName give a pooled prefab spawned at this object's position
 * plus the offset, as a child of this object. Start runs as a coroutine and spreads the spawning
 * over several frames.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using MiniJSON;

public class CollectableRoot : MonoBehaviour
{
    public string JsonName = string.Empty;

    int objectsPerFrame = 1;

    private IEnumerator Start()
    {
        if (!string.IsNullOrEmpty(JsonName))
        {
            string content = ResourceCenter.LoadText("CollectableJson/" + JsonName);
            if(string.IsNullOrEmpty(content))
            {
                yield break;
            }

            List<object> collectableList = (Json.Deserialize(content) as List<object>);

            int count = 0;
            foreach (object collectableInfo in collectableList)
            {
                Dictionary<string, object> info = collectableInfo as Dictionary<string, object>;

                Vector3 pos = Vector3.zero;
                pos.x = float.Parse(info["xPos"].ToString());
                pos.y = float.Parse(info["yPos"].ToString());
                string prefabName = info["prefabName"].ToString();

                GameObjectPoolManager<CollectablesManager>.Instance.SpawnGameObject(prefabName, base.transform.position + pos, this.transform);

                count++;
                // Because the test is count > objectsPerFrame, a value of 1 yields after every
                // second spawn, so two objects appear per frame.
                if(count > objectsPerFrame)
                {
                    yield return null;
                    count = 0;
                }
            }
        }
    }

	// Update is called once per frame
	void Update () {
	}
}
