/*
 * Checks the goods list search and the keypad arrangement of goods. A category is made, a goods
 * item is placed in one of its slots, the placement is read back as page and location, and the
 * category is deleted together with its buttons.
 */
using System.Data;
using System.Linq;
using MELBELIO.RESTAPI;
using Xunit;

namespace cyvania.Tests
{
    [Collection("station")]
    public class GoodsTests
    {
        /// <summary>
        /// Reads one column of every row as text, in row order.
        /// </summary>
        static string[] Column(DataTable table, string column) => table.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();

        [Fact]
        public void GoodsList_ByIndexAnswersThatItem_ByNameOnlyMatchingGoods()
        {
            StationFixture.SignIn();

            // An index answers exactly that item; a name fragment answers each goods whose name
            // contains it.
            Assert.Equal(new[] { "2" }, Column(GetGoodsListAPI.Request("2", "", "", "", ""), "dagIdx"));
            Assert.Equal(new[] { "한우 등심", "한우 안심" }, Column(GetGoodsListAPI.Request("", "", "", "한우", ""), "dagNM"));
        }

        [Fact]
        public void Keypad_CategoryMade_GoodsPlaced_ReadAsMeatLabelsPads_ThenDeleted()
        {
            StationFixture.SignIn();
            Assert.NotNull(SetGoodsArrayAPI.Request("", "특수부위", "정육", "2", "2", "2", "2"));
            // The new category is found among the categories by its name, and its hmaIdx names it
            // in every later call.
            DataRow category = GetGoodsArrayListAPI.Request("", "", "Y", "1", "", "", "").Rows.Cast<DataRow>().Single(r => r["hmaNM"].ToString() == "특수부위");
            string cateId = category["hmaIdx"].ToString();

            // Slot 6 of a 2x2 pad is the second place on the second page (page index 1).
            Assert.Equal("SUC", SetGoodsLoactionAPI.Request(cateId, "2", "6")["msg"]);
            // Slot 1 is still free, so DUP here means the same goods may not be placed twice in
            // one category.
            Assert.Equal("DUP", SetGoodsLoactionAPI.Request(cateId, "2", "1")["msg"]);
            DataRow button = GetGoodsArrayListAPI.Request("", cateId, "", "", "", "", "").Rows.Cast<DataRow>().Single();
            // With four places to a page, slot 6 gives page (6-1)/4 = 1 and place (6-1)%4+1 = 2.
            Assert.Equal(new[] { "한우 안심", "2", "1", "2" }, new[] { "hmaNM", "hmaGoodsIdx", "hmaPage", "hmaLocation" }.Select(c => button[c].ToString()));

            Assert.NotNull(DelGoodsArrayAPI.Request(cateId));
            Assert.DoesNotContain(cateId, Column(GetGoodsArrayListAPI.Request("", "", "Y", "", "", "", ""), "hmaIdx"));
            Assert.Empty(GetGoodsArrayListAPI.Request("", cateId, "", "", "", "", "").Rows);
            // Deleting a category that is already gone answers null.
            Assert.Null(DelGoodsArrayAPI.Request(cateId));
        }
    }
}
