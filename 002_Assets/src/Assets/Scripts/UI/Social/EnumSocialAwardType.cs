/*
 * Numbered 0 to 6 in order, so Heart is also the default value.
 */
namespace Ixdedor.LowLevel
{
    // FriendGiftData.FriendGifttype
    public enum EnumSocialAwardType
    {
        Heart = 0,
        Slateboard = 1,
        Treasure = 2,
        Character = 3,
        SkillRace = 4,
        SkillSprint = 5,
        SkillSlow = 6,
    }
}
