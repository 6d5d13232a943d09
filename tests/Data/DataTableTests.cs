using System;
using System.Collections.Generic;
using Xunit;

namespace Tests.Data
{
    public class DataTableTests
    {
        static DataTableTests()
        {
            DataTableManager.Instance.ReloadAllData();
        }

        [Fact]
        public void EveryTableLoadsFromTheShippedJson()
        {
            DataTableManager.Instance.ReloadAllData();
            foreach (EnumDataTables table in Enum.GetValues(typeof(EnumDataTables))) {
                if (table == EnumDataTables.Null)
                    continue;
                Assert.True(DataTableManager.Instance.DataState[(int)table] == ReadDataState.HaveLoad, table + " did not load");
                Assert.NotEmpty(DataTableManager.GetAllDataOfOneType(table));
            }
        }

        [Fact]
        public void IntegerKeysOfAnyTypeFindTheSameRow()
        {
            object row = DataTableManager.GetData(EnumDataTables.LV, (ushort)3);
            Assert.Equal(450u, ((LVData)row).PlayerExp);
            Assert.Same(row, DataTableManager.GetData(EnumDataTables.LV, 3));
            Assert.Same(row, DataTableManager.GetData(EnumDataTables.LV, (byte)3));
            Assert.True(DataTableManager.ContainData(EnumDataTables.AISettingData, 2));
        }

        [Fact]
        public void GroupTableGathersRowsOfOneKey()
        {
            var box = DataTableManager.GetData(EnumDataTables.RandomBox, 5) as List<object>;
            Assert.Equal(3, box.Count);
            Assert.All(box, r => Assert.Equal(5, ((RandomBoxData)r).ID));
            Assert.Equal(11, DataTableManager.GetAllDataOfOneType(EnumDataTables.RandomBox).Count);
        }

        [Fact]
        public void MissingKeyGivesNothing()
        {
            Assert.Null(DataTableManager.GetData(EnumDataTables.Skill, 9999));
            Assert.False(DataTableManager.ContainData(EnumDataTables.Treasure, 0));
            Assert.Equal(string.Empty, DataTableManager.GetString(9999));
        }

        [Fact]
        public void StringFollowsTheLanguageSetting()
        {
            int saved = StringData.LanguageSettingIndex;
            try {
                StringData.LanguageSettingIndex = (int)StringData.LanguageDisplayIndex.TraditionalChinese;
                Assert.Equal("是", DataTableManager.GetString(YesNoOption.Yes));
                StringData.LanguageSettingIndex = (int)StringData.LanguageDisplayIndex.Engilsh;
                Assert.Equal("Yes", DataTableManager.GetString(YesNoOption.Yes));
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

        [Fact]
        public void JsonHelperReadsAReplyAndItsNestedObjects()
        {
            var reply = new JsonHelper("{\"error\":{\"errid\":3},\"time\":\"2026-12-10\"}");
            Assert.Null(reply["user"]);
            Assert.Equal("2026-12-10", reply["time"]);
            var error = new JsonHelper(reply["error"]);
            Assert.Equal(3, Convert.ToInt32(error["errid"]));
        }
    }
}
