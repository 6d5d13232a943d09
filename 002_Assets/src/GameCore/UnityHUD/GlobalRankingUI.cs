/*
 * Global leaderboard panel. Enabling it clears the cached ranking data and sends a new ranking
 * query. RefreshRankPage reads GameManager's top scores and the player's own entry. The top list
 * is filled by a coroutine that grows the row array up to displayLimit by cloning the first row,
 * one clone per frame. It then assigns dense ranks, where equal scores share a rank. The player's
 * own row is built from MyRankAndScore with the rank the server sent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GlobalRankingUI : MonoBehaviour {
	[SerializeField]
	private GlobalRankDisplayer MyScoreDisplayer;

	[SerializeField]
	private GlobalRankDisplayer[] GlobalScoresDisplayer = new GlobalRankDisplayer[0];

    /// <summary>
    /// Upper bound on the number of rows created, however many entries arrive.
    /// </summary>
    int displayLimit = 50;

	int columnsPerPage = 5;
	[SerializeField]
	private UIGrid RankingGrid;
	private SpringPanelExtend springPanel;
    UIScrollView scrollView;

	int currentPage;
	int lastPage;
	bool isLoadingPage;

	void OnEnable()
	{
		UnitySingleton<GameManager>.Instance.ClearGlobalRankingData();
		UnitySingleton<ServerRequest>.Instance.QueryRankingData();

        scrollView = RankingGrid.GetComponent<UIScrollView>();
	}

	void OnDisable()
	{
	}

	public void RefreshRankPage()
	{
		List<object> globalRankData = UnitySingleton<GameManager>.Instance.TopGlobalPlayerScores;
		
		if(GlobalScoresDisplayer.Length > 0)
		{
			StartCoroutine(RefreshRankPageAsync(globalRankData));
		}

		Dictionary<string, object> myInfo = UnitySingleton<GameManager>.Instance.MyRankAndScore;

		if(MyScoreDisplayer != null)
		{
			string uuid = UnitySingleton<FBManager>.Instance.UserID;

			uint points = Convert.ToUInt32(myInfo["score"]);
			RankData data = new RankData(myInfo["guid"].ToString(),myInfo["quickid"].ToString(), points,string.Empty, uuid,UnitySingleton<GameManager>.Instance.LastUseCharacter, false);
			// Rank is taken from the server data rather than counted locally as the top list does.
			data.Rank = Convert.ToUInt32(myInfo["rank"]);

			MyScoreDisplayer.UpdateData(data);
		}
	}

	IEnumerator RefreshRankPageAsync(List<object> globalRankData)
	{
		if(globalRankData.Count >= GlobalScoresDisplayer.Length)
		{
			// With 80 entries and 5 rows the array becomes min(80, 50) = 50 rows. With 3 entries
			// and 5 rows no resizing happens.
			Array.Resize<GlobalRankDisplayer>(ref GlobalScoresDisplayer, Mathf.Min(globalRankData.Count, this.displayLimit));

			// Element 0 is the template. Clones are parented and scaled like it and added to the
			// grid.
			if(GlobalScoresDisplayer[0] != null)
			{
				for(int i = 1 ; i < GlobalScoresDisplayer.Length ; i ++)
				{
					if(GlobalScoresDisplayer[i] == null)
					{
						GlobalScoresDisplayer[i] = (GlobalRankDisplayer)GameObject.Instantiate(GlobalScoresDisplayer[0]);
						GlobalScoresDisplayer[i].transform.parent = GlobalScoresDisplayer[0].transform.parent;
						GlobalScoresDisplayer[i].transform.localScale = GlobalScoresDisplayer[0].transform.localScale;
						RankingGrid.AddChild(GlobalScoresDisplayer[i].transform);
					}
					// Yields once per index, spreading instantiation across frames.
					yield return null;
				}
				if(RankingGrid)
					RankingGrid.repositionNow = true;
			}

            if(scrollView){
                scrollView.ResetPosition();
            }
		}
        else if(GlobalScoresDisplayer.Length == 1 && scrollView){
            scrollView.ResetPosition();
        }

		uint lastScore = 0, rank = 0;
		for(int dataIndex = 0 ; dataIndex < globalRankData.Count && dataIndex < GlobalScoresDisplayer.Length ; dataIndex ++)
		{
			Dictionary<string, object> playerScore = globalRankData[dataIndex] as Dictionary<string, object>;
			if(GlobalScoresDisplayer[dataIndex] != null)
			{
				// A null fb_id becomes an empty string, which the row treats as having no Facebook
				// profile.
				string playerFBId = playerScore["fb_id"] == null?string.Empty:playerScore["fb_id"].ToString();
				uint score = Convert.ToUInt32(playerScore["score"]);

				RankData currentData = new RankData(playerScore["guid"].ToString(),playerScore["quickid"].ToString(), score,string.Empty, playerFBId, Convert.ToUInt16(playerScore["lastplaycharacter"]), true);
					
				// Equal neighbouring scores keep the same rank: scores 900, 900, 850 give ranks 1,
				// 1, 2.
				if(score != lastScore)
				{
					rank++;
				}
				
				currentData.Rank = rank;

				lastScore = score;
				GlobalScoresDisplayer[dataIndex].UpdateData(currentData);
			}
		}
	}
}
