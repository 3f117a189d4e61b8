/*
 * Signs in to the station and checks code lists, company search, setup strings and weight rounding
 * through the REST request classes against the seeded data. Setup strings are shared by every
 * test, so the setup-string test writes the seeded pair back when it ends.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MELBELIO.RESTAPI;
using MELBELIO.Scripts.Common;
using Xunit;

namespace cyvania.Tests
{
    [Collection("station")]
    public class CodeTests
    {
        /// <summary>
        /// Reads one column of every row as text, in row order, so each assertion also checks the
        /// order of the answer.
        /// </summary>
        static List<string> Keys(DataTable table, string column) => table.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToList();

        [Fact]
        public void CodeList_AnswersTheModesEntries_AndNothingForAnUnknownMode()
        {
            StationFixture.SignIn();

            // A known mode answers its entries in exactly this order, and an unknown mode answers
            // an empty table rather than failing.
            Assert.Equal(new[] { "선택필요", "구이용", "국거리용", "불고기용" }, Keys(GetCodeListAPI.Request("품목용도"), "adcKey"));
            Assert.Empty(GetCodeListAPI.Request("없는코드").Rows);
        }

        [Fact]
        public void Company_SearchByPartOfTheName()
        {
            StationFixture.SignIn();

            Assert.Equal(new[] { "청정축산" }, Keys(GetCompanyAPI.Request("청정", ""), "hmcNM"));
        }

        [Fact]
        public void SetupStrings_WrittenAsDefaultPageSavesThem_ReadBackByName()
        {
            StationFixture.SignIn();
            var names = new List<string> { "OverWeightProduce", "UseAutoRunout" };

            // The second pair puts the seeded values back.
            foreach (var values in new[] { new List<string> { "Y", "N" }, new List<string> { "N", "Y" } })
            {
                SetSetupStringAPI.Request(values, names);
                Assert.Equal(values, names.Select(GetSetupStringAPI.Request).ToList());
            }
        }

        [Theory]
        [InlineData("올림", "1300", "1.3")]
        [InlineData("버림", "1200", "1.2")]
        [InlineData("반올림", "1200", "1.3")]
        public void GetWeight_RoundsByTheServersPlacesAndMethod(string method, string grams, string kilograms)
        {
            StationFixture.SignIn();
            var names = new List<string> { "중량표기자리수", "중량표기자리수처리방법" };
            SetSetupStringAPI.Request(new List<string> { "소수점첫자리", method }, names);
            // CommonFunc is built between the two writes and the expected values follow the first
            // pair, so it takes places and method when constructed; the later write of two places
            // does not reach it.
            var commonFunc = new CommonFunc();
            SetSetupStringAPI.Request(new List<string> { "소수점두자리", "반올림" }, names);

            // 1234.56 g is 1.23456 kg kept to one place: 올림 gives 1.3, 버림 1.2 and 반올림 1.2,
            // answered in grams as 1300 or 1200; 1.264 kg gives 1.3, 1.2 and 1.3.
            Assert.Equal(grams, commonFunc.GetWeight("1234.56"));
            Assert.Equal(kilograms, commonFunc.GetWeight("1.264", "kg", "kg"));
        }
    }
}
