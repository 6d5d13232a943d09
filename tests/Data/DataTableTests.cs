/*
 * Checks data-table lookups after one full reload of the tables. The lookups are localized strings
 * that follow the language setting, and the next-level costs of characters and treasures.
 */
using Xunit;

namespace Tests.Data
{
    public class DataTableTests
    {
        /// <summary>
        /// A static constructor runs once before the first test of the class, so every lookup below
        /// reads freshly reloaded tables.
        /// </summary>
        static DataTableTests()
        {
            DataTableManager.Instance.ReloadAllData();
        }

        [Fact]
        public void StringFollowsTheLanguageSetting()
        {
            // The language index is static, so the finally block restores it even when an
            // assertion fails, and later tests keep the original language.
            int saved = StringData.LanguageSettingIndex;
            try {
                StringData.LanguageSettingIndex = (int)StringData.LanguageDisplayIndex.TraditionalChinese;
                Assert.Equal("是", DataTableManager.GetString(YesNoOption.Yes));
                StringData.LanguageSettingIndex = (int)StringData.LanguageDisplayIndex.Engilsh;
                Assert.Equal("Yes", DataTableManager.GetString(YesNoOption.Yes));
                // The same lookup also accepts a raw string id cast to ushort, not only an option
                // value.
                Assert.Equal("No", DataTableManager.GetString((ushort)StringIdConst.NoStringId));
            } finally {
                StringData.LanguageSettingIndex = saved;
            }
        }

        [Fact]
        public void CharacterLevelUpCostIsTheNextStageCost()
        {
            Assert.Equal(1600u, new Character(2, 1).NextCost);
            Assert.Equal(12800u, new Character(2, 5).NextCost);
        }

        [Fact]
        public void TreasureNextCostFollowsRareAndLevel()
        {
            var treasure = new Treasure(2, 2);
            Assert.Equal(300u, treasure.NextGoldCost);
            Assert.Equal(4u, treasure.NextDiamondCost);
            Assert.Equal(2400u, new Treasure(2, 9).NextGoldCost);
        }
    }
}
