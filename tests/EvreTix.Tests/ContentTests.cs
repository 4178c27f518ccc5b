/*
 * Exercises adding, batch releasing, listing and deleting content as members with set groups and
 * balances. Each test creates members and items through the fixture, drives the pages with a
 * Browser, and checks the stored rows: ZL_CommonModel, the article table, keywords, logs,
 * experience history and user balances. The charge to the site is checked by reading the MastMoney
 * setting from the saved settings file before and after a post.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace EvreTix.Tests
{
    [Collection("site")]
    public class ContentTests
    {
        private readonly SiteFixture site;

        public ContentTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// With no saved settings file the value counts as 0, so a first charge of 5 then reads
        /// back as 5.
        /// </summary>
        private double MastMoney()
        {
            string file = File.Exists(site.SettingsFile) ? File.ReadAllText(site.SettingsFile) : "<MastMoney>0</MastMoney>";
            // When the tag is missing, Groups[1] is empty and double.Parse throws.
            return double.Parse(Regex.Match(file, "<MastMoney>([^<]*)</MastMoney>").Groups[1].Value);
        }

        [Fact]
        public void AddContentStoresTheItemAndCharges()
        {
            // The balance checks below start from 100 points and 100 in the purse, which this
            // member is created with.
            Browser browser = site.NewMember(1, 100, 100);
            // The value is read before posting, so the later check sees only this item's charge.
            double mastMoney = MastMoney();
            Page form = browser.Get("/User/Content/AddContent.aspx?ModelID=1&NodeID=1");
            Assert.Contains("向新闻中心节点添加文章模型", form.Text);
            Assert.Contains("<input type=\"text\" name=\"txt_Author\" />", form.Html);
            Assert.Contains("<textarea name=\"txt_Content\"", form.Html);
            Assert.Contains("<input type=\"text\" name=\"txt_AttachSize\" />", form.Html);

            // The content holds a filtered word, which is stored masked as "**", as checked below.
            Page done = browser.Post(form, "txtTitle", "新稿件", "TxtTagKey", "加稿标签", "txt_Author", "作者甲",
                "txt_Content", "内容有赌博二字", "txt_Price", "5", "txt_AttachSize", "12", "EBtnSubmit", "添加");
            // A good submit redirects to MyContent for the same node, and the new title must be
            // listed there.
            Assert.Equal("/User/Content/MyContent.aspx?NodeID=1", done.Url.PathAndQuery);
            Assert.Contains("新稿件", done.Text);

            DataRow item = site.Query("SELECT * FROM ZL_CommonModel WHERE Inputer=@p0", browser.UserName).Rows[0];
            // New items are stored with Status 0. ParentTree ",1," and FirstNodeID 1 place the
            // item under node 1.
            Assert.Equal(0L, item["Status"]);
            Assert.Equal(",1,", item["ParentTree"]);
            Assert.Equal(1L, item["FirstNodeID"]);
            DataRow article = site.Query("SELECT * FROM ZL_C_Article WHERE ID=@p0", item["ItemID"]).Rows[0];
            Assert.Equal("作者甲", article["Author"]);
            Assert.Equal("内容有**二字", article["Content"]);
            Assert.Equal("12", article["AttachSize"]);
            // The keyword row for the tag lists the new item's GeneralID.
            Assert.Equal(item["GeneralID"].ToString(), site.Scalar("SELECT ArrGeneralID FROM ZL_KeyWord WHERE KeywordText='加稿标签'"));
            // Category is stored by its enum name.
            Assert.Equal("用户操作", site.Scalar("SELECT Category FROM ZL_Log WHERE UserName=@p0", browser.UserName));
            //price 5 and the node's AddPoint 1 from the points, its AddMoney 2 from the purse; the price to the site
            DataRow user = site.Query("SELECT UserPoint, Purse FROM ZL_User WHERE UserID=@p0", browser.UserID).Rows[0];
            // 94 is 100 minus the price of 5 minus the node's AddPoint of 1. 98 is 100 minus the
            // AddMoney of 2. MastMoney rises by the price of 5 only.
            Assert.Equal(94.0, Convert.ToDouble(user["UserPoint"]));
            Assert.Equal(98.0, Convert.ToDouble(user["Purse"]));
            Assert.Equal(mastMoney + 5, MastMoney());

            //a child node, and a tag key that exists: its count goes up and the new ID is appended
            Page second = browser.Post(browser.Get("/User/Content/AddContent.aspx?ModelID=1&NodeID=2"), "txtTitle", "子栏目稿件", "TxtTagKey", "加稿标签",
                "txt_Author", "作者乙", "EBtnSubmit", "添加");
            int id = Convert.ToInt32(site.Scalar("SELECT GeneralID FROM ZL_CommonModel WHERE Title='子栏目稿件'"));
            Assert.Equal(",1,2,", site.Scalar("SELECT ParentTree FROM ZL_CommonModel WHERE GeneralID=@p0", id));
            DataRow key = site.Query("SELECT QuoteTimes, ArrGeneralID FROM ZL_KeyWord WHERE KeywordText='加稿标签'").Rows[0];
            // QuoteTimes goes from 1 to 2, and ArrGeneralID becomes the first and second IDs
            // joined, for example "10,11".
            Assert.Equal(2L, key["QuoteTimes"]);
            Assert.Equal(item["GeneralID"] + "," + id, key["ArrGeneralID"]);
        }

        [Fact]
        public void AddContentRefusesAndRedirectsAsWritten()
        {
            // This member holds too little to pay a price of 5, so that post below is refused.
            Browser browser = site.NewMember(1, 3, 100);
            Assert.Contains("没有指定要添加内容的模型ID!", browser.Get("/User/Content/AddContent.aspx?NodeID=1").Text);
            Assert.Contains("没有指定要添加内容的栏目节点ID!", browser.Get("/User/Content/AddContent.aspx?ModelID=1").Text);
            // This member's group has no right to add items on node 3.
            Assert.Contains("很抱歉！您没有权限在该栏目下发布信息！", browser.Get("/User/Content/AddContent.aspx?ModelID=1&NodeID=3").Text);
            // ModelID 2 on node 4 sends the browser on to the product form.
            Assert.EndsWith("/User/Content/addproduct.aspx", browser.Get("/User/Content/AddContent.aspx?ModelID=2&NodeID=4").Url.AbsolutePath);

            Page form = browser.Get("/User/Content/AddContent.aspx?ModelID=1&NodeID=2");
            // Both refusals post from the same form, and the count check after them shows that
            // neither stored an item.
            Assert.Contains("作者不能为空!", browser.Post(form, "txtTitle", "缺作者", "EBtnSubmit", "添加").Text);
            Assert.Contains("您的点卡不够发布此内容！请充值后再发布！", browser.Post(form, "txtTitle", "太贵", "txt_Author", "甲", "txt_Price", "5", "EBtnSubmit", "添加").Text);
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM ZL_CommonModel WHERE Inputer=@p0", browser.UserName));

            //the group's daily count
            Browser limited = site.NewGroupMember(0, true, true);
            // A CCountPerDay of 1 allows one item a day. The form opens while the member has none
            // today, and is refused once AddItem adds one.
            site.Query("UPDATE ZL_Group SET CCountPerDay=1 WHERE GroupID=(SELECT GroupID FROM ZL_User WHERE UserID=@p0)", limited.UserID);
            Assert.Contains("向国内新闻节点添加", limited.Get("/User/Content/AddContent.aspx?ModelID=1&NodeID=2").Text);
            site.AddItem(2, "今天第一条", limited.UserName);
            Assert.Contains("您所在的用户组限制了您每天最多只能发布1条信息！", limited.Get("/User/Content/AddContent.aspx?ModelID=1&NodeID=2").Text);

            //the node's rights are checked again on submit
            Browser moved = site.NewMember();
            form = moved.Get("/User/Content/AddContent.aspx?ModelID=1&NodeID=2");
            // The group changes after the form was loaded, so only a check made on submit can
            // refuse this post.
            site.Query("UPDATE ZL_User SET GroupID=2 WHERE UserID=@p0", moved.UserID);
            Assert.Contains("很抱歉！您没有权限在该栏目下发布信息！", moved.Post(form, "txtTitle", "换组以后", "txt_Author", "甲", "EBtnSubmit", "添加").Text);
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM ZL_CommonModel WHERE Inputer=@p0", moved.UserName));
        }

        [Fact]
        public void ReleaseAddsEveryRowWithATitle()
        {
            Browser browser = site.NewMember(1, 100, 100);
            // row=3 renders rows 0 to 2, named txt_<row>_<field>, so txt_2_Price exists and
            // txt_3_Title does not.
            Page form = browser.Get("/User/Content/Release.aspx?ModelID=1&NodeID=2&row=3");
            Assert.Contains("<th><div>标题<span style=\"color:Red\">*</span></div></th><th><div>作者<span style=\"color:Red\">*</span></div></th><th><div>价格</div></th>", form.Html);
            Assert.Contains("name=\"txt_2_Price\"", form.Html);
            Assert.DoesNotContain("name=\"txt_3_Title\"", form.Html);

            // Row 1 is left without a title and is skipped, so exactly two items are stored.
            Page done = browser.Post(form, "txt_0_Title", "批量甲", "txt_0_Author", "甲", "txt_0_Price", "1",
                "txt_2_Title", "批量丙", "txt_2_Author", "丙", "txt_2_Price", "2", "Button1", "批量添加");
            Assert.Equal("/User/Content/MyContent.aspx?NodeID=2", done.Url.PathAndQuery);
            Assert.Contains("批量甲", done.Text);
            Assert.Contains("批量丙", done.Text);
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM ZL_CommonModel WHERE Inputer=@p0", browser.UserName));
            // One experience row with score 5 is written for each added item.
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM ZL_UserExpHis WHERE UserID=@p0 AND score=5", browser.UserID));
            //each row is charged its own price
            Assert.Equal(97.0, Convert.ToDouble(site.Scalar("SELECT UserPoint FROM ZL_User WHERE UserID=@p0", browser.UserID)));

            // A titled row with no author refuses the whole post, so nothing is stored.
            Page refused = browser.Post(browser.Get("/User/Content/Release.aspx?ModelID=1&NodeID=2&row=2"), "txt_1_Title", "无作者", "Button1", "批量添加");
            Assert.Contains("作者不能为空!请检查管理员是否给出添加权限！", refused.Text);
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM ZL_CommonModel WHERE Title='无作者'"));

            //a row added in the browser raises HiddenField1, and that row is read too
            browser.Post(browser.Get("/User/Content/Release.aspx?ModelID=1&NodeID=2&row=1"), "HiddenField1", "2", "txt_1_Title", "加的行", "txt_1_Author", "丁", "Button1", "批量添加");
            Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM ZL_CommonModel WHERE Title='加的行'"));
        }

        [Fact]
        public void MyContentOffersAddingSearchesAndDeletes()
        {
            Browser browser = site.NewMember();
            int first = site.AddItem(2, "我的甲", browser.UserName);
            int second = site.AddItem(2, "我的乙", browser.UserName);
            int third = site.AddItem(2, "我的丙", browser.UserName);
            // This item is owned by another name, so it must not appear on this member's list.
            site.AddItem(2, "他人的", "member");

            Page page = browser.Get("/User/Content/MyContent.aspx?NodeID=2");
            // Both buttons carry the page's NodeID, and ModelID 1 for node 2, into AddContent and
            // Release.
            Assert.Contains("value=\"添加文章\" onclick=\"javascript:window.location.href='AddContent.aspx?ModelID=1&NodeID=2';\"", page.Html);
            Assert.Contains("value=\"批量添加文章\" onclick=\"javascript:window.location.href='Release.aspx?ModelID=1&NodeID=2';\"", page.Html);
            Assert.DoesNotContain("他人的", page.Text);

            Page found = browser.Post(page, "TxtSearchTitle", "我的乙", "Btn_Search", "搜索");
            Assert.Contains("我的乙", found.Text);
            Assert.DoesNotContain("我的甲", found.Text);

            //rows are newest first: ctl02 is the third item, ctl03 the second
            Page afterBatch = browser.Post(page, "Egv$ctl02$chkSel", "on", "Egv$ctl03$chkSel", "on", "btnDeleteAll", "批量删除");
            Assert.Contains("我的甲", afterBatch.Text);
            Assert.DoesNotContain("我的乙", afterBatch.Text);
            Assert.DoesNotContain("我的丙", afterBatch.Text);
            // The batch delete writes one log entry whose PostString lists the deleted IDs in grid
            // order, for example "ID:12,11".
            Assert.Equal("ID:" + third + "," + second, site.Scalar("SELECT PostString FROM ZL_Log WHERE UserName=@p0", browser.UserName));

            // After the batch only the first item is left, so it is now row ctl02.
            Page afterSingle = browser.Post(afterBatch, "Egv$ctl02$BtnDel", "删除");
            Assert.DoesNotContain("我的甲", afterSingle.Text);
            // Deleting sets Status to -2 instead of removing the rows, so all three still exist.
            Assert.Equal(3L, site.Scalar("SELECT COUNT(*) FROM ZL_CommonModel WHERE Inputer=@p0 AND Status=-2", browser.UserName));
            // The batch delete and the single delete each write one Content log entry.
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM ZL_Log WHERE UserName=@p0 AND Category='Content'", browser.UserName));

            // For node 4 the page redirects to Myproduct.aspx with the same NodeID.
            Assert.Equal("/User/Content/Myproduct.aspx?NodeID=4", browser.Get("/User/Content/MyContent.aspx?NodeID=4").Url.PathAndQuery);
        }

        [Fact]
        public void MyContentChecksTheDeleteRightOnThePagesNode()
        {
            Browser browser = site.NewGroupMember(0, true, true);
            // Only the Delete right on node 2 is removed for this member's group. [Delete] is
            // bracketed because DELETE is an SQL keyword.
            site.Query("UPDATE ZL_Permission SET [Delete]=0 WHERE NodeID=2 AND GroupID=(SELECT GroupID FROM ZL_User WHERE UserID=@p0)", browser.UserID);
            int item = site.AddItem(2, "不能删", browser.UserName);
            Page page = browser.Get("/User/Content/MyContent.aspx?NodeID=2");
            // Both the row button and the batch button are refused, and the item's Status stays 0.
            Assert.Contains("您的权限不能在此节点删除内容!", browser.Post(page, "Egv$ctl02$BtnDel", "删除").Text);
            Assert.Contains("您的权限不能在此节点删除内容!", browser.Post(page, "Egv$ctl02$chkSel", "on", "btnDeleteAll", "批量删除").Text);
            Assert.Equal(0L, site.Scalar("SELECT Status FROM ZL_CommonModel WHERE GeneralID=@p0", item));
        }
    }
}
