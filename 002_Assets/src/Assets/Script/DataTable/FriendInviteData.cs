/*
 * Holds one friend-invite entry. Only the three-argument constructor sets the id and image URL,
 * which stay null otherwise and can only be read, not changed.
 */
using UnityEngine;

public class FriendInviteData {

	public string Name;
	public string Description;
	public uint Num;
	private string fbToken;
	private string imgUrl;

	public FriendInviteData()
	{
		Name = string.Empty;
		Description = string.Empty;
		Num = 0;
	}
	public FriendInviteData(string id, string name, string imgurl)
	{
		fbToken = id;
		Name = name;
		imgUrl = imgurl;
		Description = string.Empty;
		Num = 0;
	}

	public string FBToken{
		get {
			return fbToken;
		}
	}

	public string ImgURL{
		get {
			return imgUrl;
		}
	}

}
