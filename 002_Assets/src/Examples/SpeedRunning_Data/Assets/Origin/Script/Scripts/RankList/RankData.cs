/*
 * Holds one leaderboard entry with its score, rank and last-used character. The full constructor
 * also fixes isSelf, which is exposed with the image URL, id and layout flag through read-only
 * properties.
 */
using UnityEngine;
public class RankData
{
	public string GUID;
	public string Name;
	public uint Score;
	public uint Rank;
	public ushort LastUseCharacter;
	private string imgUrl;
	private string mfbid;
	private bool isSelf;
	private bool crossLayout;

	/// <summary>
	/// Leaves GUID null, Score and Rank 0 and isSelf false.
	/// </summary>
	public RankData()
	{
		Name = string.Empty;
		this.Score = 0;
	}

	public RankData(string guid, string name, uint score, string imgurl, string fbid, ushort lastUseCharacter, bool cross = true)
	{
		GUID = guid;
		Name = name;
		Score = score;
		imgUrl = imgurl;
		mfbid = fbid;
		LastUseCharacter = lastUseCharacter;
		crossLayout = cross;

		// A null or empty id counts as the local player's entry; otherwise the id must equal
		// FBManager.Instance.UserID.
		if (string.IsNullOrEmpty(mfbid))
			this.isSelf = true;
		else if (mfbid == FBManager.Instance.UserID)
			this.isSelf = true;
		else
			isSelf = false;
	}

	public string ImgURL { get { return imgUrl; } }
	public string Fbid { get { return mfbid; } }
	public bool IsSelf { get { return isSelf; } }
	public bool CrossLayout { get { return crossLayout; } }
}
