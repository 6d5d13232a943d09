/*
 * Memory stress screen: GUI buttons create batches of GameObjects, each with a disabled
 * BoxCollider2D, and add 4 MB int arrays kept alive in a list, while a full garbage collection is
 * forced every frame. Boxes show how many objects and arrays exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrashTest : MonoBehaviour
{
	#region GUILayout
	private GUILayoutOption hGroup;

	private int totalAmount = 0;
	private List<int[]> ArrayList = new List<int[]>();
	#endregion

	#region GameObject

	private int goCount = 1000;

	#endregion

	void Start()
	{
		hGroup = GUILayout.Width(Screen.width * 0.9f);
	}

	void Update()
	{
		System.GC.Collect();
	}

	void OnGUI()
	{
		GUILayout.Box(string.Format("GambObject Amount: {0}", totalAmount));

		GUILayout.BeginHorizontal(hGroup);
			// Slider from 1000 to 100000 objects, rounded to a whole count.
			goCount = Mathf.RoundToInt(GUILayout.HorizontalSlider(goCount, 1000, 1e5f));
			if (GUILayout.Button("Create GameObject: " + goCount))
			{
				for(int i = 0; i < goCount; i++)
				{
                    // add boxcollider2d
                    GameObject go = new GameObject((++totalAmount).ToString());
                    go.AddComponent<BoxCollider2D>().enabled = false;
				}
			}
		GUILayout.EndHorizontal();

		GUILayout.Box(string.Format("Array Amount: {0}", ArrayList.Count));

		GUILayout.BeginHorizontal(hGroup);
			if (GUILayout.Button("Create 4MB Array"))
			{
				// 2^20 ints at 4 bytes each make 4 MB.
				ArrayList.Add(new int[Mathf.CeilToInt(Mathf.Pow(2, 20))]);
			}
		GUILayout.EndHorizontal();
	}
}
