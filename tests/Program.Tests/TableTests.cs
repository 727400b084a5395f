/*
 * Checks two parts of the data layer: loading the constant table through a ContainerLoader and
 * reading its rows two ways, and filling the gear option table from a container built in code to
 * check how a GearItem turns its held option IDs and level indexes into values.
 */
using System.Collections.Generic;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.Xml;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The data layer: tables read from their XML as ContainerLoader reads them (TableFiles, the local build's
    // files under Resources/tables), and the gear rules on them.
    public class TableTests
    {
        [Fact]
        public void A_table_loads_from_its_xml_file_and_serves_its_rows_by_key()
        {
            Player.Reset();

            ContainerLoader loader = new GameObject("ContainerLoader").AddComponent<ContainerLoader>();
            Assert.True(ContainerLoader.isLocalBuild);
            bool called = false;
            loader.Load(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance, () => called = true);

            // The test expects the callback to have run by the time Load returns in the local
            // build.
            Assert.True(called);
            Assert.True(loader.IsLoaded(ConstantTable.Instance));
            Assert.EndsWith("tables/ConstantTable.xml", ContainerLoader.GetTablePathName("ConstantTable", true).Replace('\\', '/'));
            Assert.Equal(180, (int)ConstantTable.Items[ConstantsType.Round_Time]);
            // The generic BaseTable instance gives the same rows as ConstantTable's static Items.
            Assert.Equal(3, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Round_Count));
        }

        [Fact]
        public void A_gear_reads_its_options_at_the_level_indexes_it_holds()
        {
            Player.Reset();
            GearOptionContainer options = new GearOptionContainer();
            options.items.Add(new GearOption { ID = 1, GroupID = 10, GroupType = GearOptionGroupType.DEFAULT, Type = GearOptionType.Stat, Param = "0", _Values = "5,7,9" });
            options.items.Add(new GearOption { ID = 2, GroupID = 20, GroupType = GearOptionGroupType.FIXED, Type = GearOptionType.GoldBoost, _Values = "1,2" });
            GearOptionTable.Instance.Load(options);

            GearItem gear = new GearItem { id = 1001, level = 2, MainOption_ID = 1, Option1_ID = 2, Option1_LvIdx = 5 };

            List<GearOption> held = gear.Options;
            Assert.Equal(new[] { 1, 2 }, held.ConvertAll(o => o.ID).ToArray());
            // The main option's index is expected to match the gear's level 2, so its value is 7,
            // the third entry of "5,7,9".
            Assert.Equal(2, gear.GetOptionLevelIndex(held[0]));
            Assert.Equal(7, gear.GetOptionValue(held[0]));
            // Option1_LvIdx is 5, past the two listed values, yet the expected value is the last
            // one, 2.
            Assert.Equal(2, gear.GetOptionValue(held[1]));
            Assert.Same(held[1], gear.FixedOption);
            Assert.Equal(0, held[0].paramInt);
            // The max-level value is the last entry of "5,7,9".
            Assert.Equal(9, held[0].GetOptionValueMaxLevel());
        }
    }
}
