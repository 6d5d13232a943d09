/*
 * Profile popup filled from a UserInfoData record. ShowData writes the rank, level, quick ID and
 * Facebook photo and name, then builds level-1 Character and Skateboard objects to show the
 * most-used icons. It also fills pet skill icons, three treasure icons and four placement counts.
 * When the player is logged in to Facebook, the name is fetched again asynchronously and replaces
 * the stored one.
 */
using UnityEngine;

public class UserInfoUI : MonoBehaviour
{
    /// <summary>
    /// Holds the last record passed to ShowData; the treasure and placement fields below are read
    /// from it.
    /// </summary>
    private UserInfoData userInfoData;
    public FBIconDisplayer FBPhoto;
    public UILabel Rank;
    public UILabel AccountLevel;
    public UILabel QuickID;
    public UILabel FBName;
    public UI2DSprite CharacterIcon;
    public UI2DSprite PetIcon;
    public UISprite[] PetSkillIcons;
    public UISprite[] ItemIcons;
    public UILabel HistoryHighRank;
    /// <summary>
    /// Needs at least four entries, and ItemIcons at least three, because both are indexed
    /// directly.
    /// </summary>
    public UILabel[] HistoryGameRank;

    public void ShowData(UserInfoData infoData)
    {
        // Any exception stops filling at that point and is swallowed. Fields written before it
        // show the new profile; later ones keep the previous profile's values.
        try
        {
            this.gameObject.SetActive(true);
            userInfoData = infoData;
            this.FBPhoto.GetDefaultPic();
            this.FBPhoto.SetFBID(infoData.FBID);
            this.Rank.text = infoData.Rank.ToString();
            this.HistoryHighRank.text = infoData.HistoryHighRank.ToString();
            this.QuickID.text = infoData.QuickID;
            this.AccountLevel.text = infoData.AccountLevel.ToString();
            if (FBName)
            {
                this.FBName.text = infoData.FBName;
                // The response arrives later. The label is replaced only when Error is empty;
                // otherwise the stored FBName stays.
                if (FB.IsLoggedIn)
                {
                    FB.API("/v2.3/" + infoData.FBID + "?name", Facebook.HttpMethod.GET, delegate(FBResult result)
                    {
                        if (string.IsNullOrEmpty(result.Error))
                        {
                            // Reads the "name" key of the decoded profile JSON.
                            var decode = Util.DeserializeJSONProfile(result.Text);
                            FBName.text = decode["name"];
                        }
                    }, null);
                }
            }
            // Level 1 is used only to build objects for their icons; the level is not displayed.
            CharacterIcon.sprite2D = SpriteResourceLoader.CreateCharacter2DSprite(new Character(infoData.MostCommonUsed_CharacterID, 1));
            var skateboard = new Skateboard(infoData.MostCommonUsed_SkateBoardID, 1);
            PetIcon.sprite2D = SpriteResourceLoader.GetPetIcon2DSprite(skateboard);
            // Same red, green, blue order as the pet card; missing skills give an empty icon.
            SkillData[] skillDatas =
            {
                DataTableManager.GetData(EnumDataTables.Skill, skateboard.SkillID_Red) as SkillData,
                DataTableManager.GetData(EnumDataTables.Skill, skateboard.SkillID_Green) as SkillData,
                DataTableManager.GetData(EnumDataTables.Skill, skateboard.SkillID_Blue) as SkillData,
            };
            for (int i = 0; i < PetSkillIcons.Length; i++)
            {
                if (i < skillDatas.Length && skillDatas[i] != null)
                {
                    PetSkillIcons[i].spriteName = skillDatas[i].SkillIcon;
                }
                else
                {
                    PetSkillIcons[i].spriteName = string.Empty;
                }
            }
            // Treasure id 0 means an empty slot and gives an empty sprite name instead of building
            // a Treasure.
            ItemIcons[0].spriteName = userInfoData.MostCommonUsed_TreasureID_1 == 0 ? string.Empty : new Treasure(userInfoData.MostCommonUsed_TreasureID_1, 1).Icon;
            ItemIcons[1].spriteName = userInfoData.MostCommonUsed_TreasureID_2 == 0 ? string.Empty : new Treasure(userInfoData.MostCommonUsed_TreasureID_2, 1).Icon;
            ItemIcons[2].spriteName = userInfoData.MostCommonUsed_TreasureID_3 == 0 ? string.Empty : new Treasure(userInfoData.MostCommonUsed_TreasureID_3, 1).Icon;
            // Index 0 to 3 hold the counts of first- to fourth-place finishes.
            HistoryGameRank[0].text = userInfoData.FirstRankCount.ToString();
            HistoryGameRank[1].text = userInfoData.SecondRankCount.ToString();
            HistoryGameRank[2].text = userInfoData.ThirdRankCount.ToString();
            HistoryGameRank[3].text = userInfoData.FourthRankCount.ToString();
        }
        catch
        {

        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}

/// <summary>
/// Plain record filled elsewhere; only ShowData reads it here.
/// </summary>
public class UserInfoData
{
    public string GUID;
    public string FBID;
    public string FBName;
    public ushort AccountLevel;
    public string QuickID;
    public uint Rank;
    public uint FirstRankCount;
    public uint SecondRankCount;
    public uint ThirdRankCount;
    public uint FourthRankCount;
    public uint HistoryHighRank;
    public ushort MostCommonUsed_CharacterID;
    public ushort MostCommonUsed_SkateBoardID;
    public ushort MostCommonUsed_TreasureID_1;
    public ushort MostCommonUsed_TreasureID_2;
    public ushort MostCommonUsed_TreasureID_3;
}
