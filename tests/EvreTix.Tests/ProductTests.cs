/*
 * Tests the member product list at MyProduct.aspx on node 4, using rows written directly into
 * ZL_Commodities. It covers listing only the member's own products, the approved label and shop
 * link, title search, the edit redirect, and both batch and single delete. It also checks
 * filtering by model type and two ways delete can be refused: the group lacks the delete right, or
 * a ZL_UserPromotions row applies to the group.
 */
using Xunit;

namespace EvreTix.Tests
{
    [Collection("site")]
    public class ProductTests
    {
        private readonly SiteFixture site;

        public ProductTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Inserts a product with model 2 on node 4 and the given Istrue status, and returns the
        /// new row id.
        /// </summary>
        private long AddProduct(string name, string userName, int status = 0)
        {
            return (long)site.Scalar("INSERT INTO ZL_Commodities (ModelID, Nodeid, Proname, UserName, Istrue, AddTime) VALUES (2, 4, @p0, @p1, @p2, datetime('now', 'localtime'));"
                + " SELECT last_insert_rowid()", name, userName, status);
        }

        [Fact]
        public void MyProductListsSearchesEditsAndDeletes()
        {
            Browser browser = site.NewMember();
            long phone = AddProduct("手机", browser.UserName);
            long laptop = AddProduct("电脑", browser.UserName, 1);
            long tablet = AddProduct("平板", browser.UserName);
            AddProduct("别人的商品", "member");

            Page page = browser.Get("/User/Content/MyProduct.aspx?NodeID=4");
            Assert.Contains("value=\"添加商品\" onclick=\"javascript:window.location.href='AddContent.aspx?ModelID=2&NodeID=4';\"", page.Html);
            // The row with Istrue 1 shows 已审核 and links to Shop.aspx by its id.
            Assert.Contains("<a href=\"/Shop.aspx?ItemID=" + laptop + "\" target=\"_blank\">电脑</a></td><td>已审核</td>", page.Html);
            Assert.DoesNotContain("别人的商品", page.Text);
            // The path with a lowercase p serves the same list.
            Assert.Contains("手机", browser.Get("/User/Content/Myproduct.aspx?NodeID=4").Text);

            Page found = browser.Post(page, "TxtSearchTitle", "电脑", "Btn_Search", "搜索");
            Assert.Contains("电脑", found.Text);
            Assert.DoesNotContain("手机", found.Text);

            // The first row (ctl02) is the newest product, the tablet. Its edit button redirects
            // to AddProduct.aspx with menu=edit and the product id.
            Assert.Equal("/User/Content/AddProduct.aspx?menu=edit&NodeID=4&ModelID=2&ID=" + tablet, browser.Post(page, "Egv$ctl02$BtnEdit", "修改").Url.PathAndQuery);

            //rows are newest first: ctl02 is the tablet, ctl03 the laptop
            Page afterBatch = browser.Post(page, "Egv$ctl02$chkSel", "on", "btnDeleteAll", "批量删除");
            Assert.DoesNotContain("平板", afterBatch.Text);
            // The batch delete does not remove the row; it sets Istrue to 5.
            Assert.Equal(5L, site.Scalar("SELECT Istrue FROM ZL_Commodities WHERE ID=@p0", tablet));
            // With the tablet gone, the laptop sits in ctl02 and the phone in ctl03.
            Page afterSingle = browser.Post(afterBatch, "Egv$ctl03$BtnDel", "删除");
            Assert.DoesNotContain("手机", afterSingle.Text);
            Assert.Contains("电脑", afterSingle.Text);
            // The single delete removes the phone's row entirely, so Scalar finds no row and
            // returns null.
            Assert.Null(site.Scalar("SELECT ID FROM ZL_Commodities WHERE ID=@p0", phone));
            // The batch delete and the single delete each leave one log row with category user.
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM ZL_Log WHERE UserName=@p0 AND Category='user'", browser.UserName));

            //type narrows the list to a model
            site.Query("INSERT INTO ZL_Commodities (ModelID, Nodeid, Proname, UserName, AddTime) VALUES (3, 4, '别的模型', @p0, datetime('now', 'localtime'))", browser.UserName);
            Page byType = browser.Get("/User/Content/MyProduct.aspx?NodeID=4&type=2");
            Assert.Contains("电脑", byType.Text);
            Assert.DoesNotContain("别的模型", byType.Text);
        }

        [Fact]
        public void MyProductDeleteFollowsTheGroupsRights()
        {
            Browser noDelete = site.NewGroupMember(0, true, false);
            AddProduct("不能删", noDelete.UserName);
            Page page = noDelete.Get("/User/Content/MyProduct.aspx?NodeID=4");
            Assert.Contains("您的权限不能在此节点删除内容!", noDelete.Post(page, "Egv$ctl02$BtnDel", "删除").Text);

            Browser promoted = site.NewGroupMember(0, true, true);
            // Adds a ZL_UserPromotions row for node 4 and this member's group, with addTo 1 and
            // Deleted 0. The group itself has the delete right.
            site.Query("INSERT INTO ZL_UserPromotions (NodeID, GroupID, addTo, Deleted) SELECT 4, GroupID, 1, 0 FROM ZL_User WHERE UserID=@p0", promoted.UserID);
            AddProduct("也不能删", promoted.UserName);
            page = promoted.Get("/User/Content/MyProduct.aspx?NodeID=4");
            Assert.Contains("您所在会员组无删除权限！", promoted.Post(page, "Egv$ctl02$chkSel", "on", "btnDeleteAll", "批量删除").Text);
            // The LIKE pattern matches both product titles, so both refused deletes leave their
            // rows at Istrue 0.
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM ZL_Commodities WHERE Proname LIKE '%不能删' AND Istrue=0"));
        }
    }
}
