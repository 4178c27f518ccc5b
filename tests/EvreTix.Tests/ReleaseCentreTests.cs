/*
 * Tests the release centre pages. These are the node tree, the ReleaseManager item list with its
 * bid summary, paging and query filters, and the left menu, which changes with the group's
 * CompanyGroup value. Items and bids are written through site.AddItem and site.AddBid, and group
 * rights come from site.NewGroupMember or direct updates to ZL_Permission. Deleting from the
 * manager moves an item to status -2 and logs it. The node-3 test checks that a group closed to a
 * node is refused.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Xunit;

namespace EvreTix.Tests
{
    [Collection("site")]
    public class ReleaseCentreTests
    {
        private readonly SiteFixture site;

        public ReleaseCentreTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void NodeTreeNestsNodesAndListsOpenPubs()
        {
            Browser browser = site.NewMember();
            string html = browser.Get("/User/Content/ReleaseNodeTree.aspx").Html;
            // The root node links to ReleaseManager.aspx in the main_right frame.
            Assert.Contains("id=\"tvNav_0_txt\" class=\"tvNav_0\" title=\"根节点\" href=\"ReleaseManager.aspx\" target=\"main_right\">EvreTix 会员中心</a>", html);
            // The id tvNav_0_0_0 places 国内新闻 two levels below the root, linking to
            // ReleaseManager.aspx with its NodeID.
            Assert.Contains("id=\"tvNav_0_0_0_txt\" class=\"tvNav_0\" href=\"ReleaseManager.aspx?NodeID=2\" target=\"main_right\">国内新闻</a>", html);
            Assert.Contains("互动信息管理", html);
            // Open pubs are listed with links to ViewPub.aspx by pub id.
            Assert.Contains("href=\"../pages/ViewPub.aspx?Pubid=1\" target=\"main_right\">在线留言</a>", html);

            //t limits the tree's depth
            Assert.DoesNotContain("国内新闻", browser.Get("/User/Content/ReleaseNodeTree.aspx?t=1").Html);
        }

        [Fact]
        public void ManagerListsOwnItemsWithBidSummaryAndDeletesToRecycleBin()
        {
            Browser browser = site.NewMember();
            Browser bidder = site.NewMember();
            int mine = site.AddItem(2, "我的稿件", browser.UserName);
            site.AddItem(2, "别人的稿件", "member");
            site.AddItem(1, "别的栏目", browser.UserName);
            // One bid is dated today and one three days back, so the summary reads two bids with
            // one today.
            site.AddBid(mine, bidder.UserID, "我的稿件", true);
            site.AddBid(mine, bidder.UserID, "我的稿件", false, 3);

            Page page = browser.Get("/User/Content/ReleaseManager.aspx?NodeID=2");
            Assert.Contains("我的稿件", page.Text);
            Assert.DoesNotContain("别人的稿件", page.Text);
            Assert.DoesNotContain("别的栏目", page.Text);
            Assert.Contains("<a href='CommentList.aspx?ID=" + mine + "' >2条竞标，今天1条，点此管理》</a>", page.Html);

            page = browser.Post(page, "Egv$ctl02$BtnDel", "删除");
            Assert.DoesNotContain("我的稿件", page.Text);
            // A deleted item is not removed. Its status becomes -2.
            Assert.Equal(-2L, site.Scalar("SELECT Status FROM ZL_CommonModel WHERE GeneralID=@p0", mine));
            // The log row records the deleted item as PostString "ID:" plus its GeneralID, with
            // category DelData.
            Assert.Equal("DelData", site.Scalar("SELECT Category FROM ZL_Log WHERE PostString=@p0 AND UserName=@p1", "ID:" + mine, browser.UserName));
        }

        [Fact]
        public void ManagerChecksTheDeleteRightOnThePagesNode()
        {
            Browser browser = site.NewGroupMember(0, true, true);
            // Removes the delete right only on node 2 for this member's new group.
            site.Query("UPDATE ZL_Permission SET [Delete]=0 WHERE NodeID=2 AND GroupID=(SELECT GroupID FROM ZL_User WHERE UserID=@p0)", browser.UserID);
            int item = site.AddItem(2, "不能删", browser.UserName);
            Page page = browser.Post(browser.Get("/User/Content/ReleaseManager.aspx?NodeID=2"), "Egv$ctl02$BtnDel", "删除");
            Assert.Contains("您的权限不能在此节点删除内容!", page.Text);
            Assert.Equal(0L, site.Scalar("SELECT Status FROM ZL_CommonModel WHERE GeneralID=@p0", item));
        }

        [Fact]
        public void ManagerPagingKeepsTheNodeAndTheTitle()
        {
            Browser browser = site.NewMember();
            // 23 items where page 2 holds 3 means 20 rows per page.
            for (int i = 1; i <= 23; i++)
            {
                site.AddItem(2, "分页" + i, browser.UserName);
            }
            Page first = browser.Get("/User/Content/ReleaseManager.aspx?NodeID=2");
            // The next-page href is taken from the first page's HTML and resolved against that
            // page's URL.
            Page second = browser.Get(new Uri(first.Url, Regex.Match(first.Html, "<a href=([^>]*)>下一页</a>").Groups[1].Value).PathAndQuery);
            Assert.Contains("第 2/2 页", second.Text);
            Assert.Equal(3, Regex.Matches(second.Html, ">分页\\d+<").Count);

            // This title does not match "分页", so it must not count toward the filtered pages.
            site.AddItem(2, "别的标题", browser.UserName);
            Page byTitle = browser.Get("/User/Content/ReleaseManager.aspx?NodeID=2&title=" + Uri.EscapeDataString("分页"));
            // Posting DropDownList1 with 2 moves to page 2. The title filter from the query string
            // is kept, so 3 rows still match.
            Page pageTwo = browser.Post(byTitle, "DropDownList1", "2");
            Assert.Contains("第 2/2 页", pageTwo.Text);
            Assert.Equal(3, Regex.Matches(pageTwo.Html, ">分页\\d+<").Count);
        }

        [Fact]
        public void ManagerQueryValuesNarrowTheList()
        {
            Browser browser = site.NewMember();
            site.AddItem(1, "甲稿 待审", browser.UserName);
            site.AddItem(1, "乙稿 已审", browser.UserName, 99);
            site.AddItem(1, "丙稿 退档", browser.UserName, -1);

            //no NodeID: the first node
            Assert.Contains("甲稿", browser.Get("/User/Content/ReleaseManager.aspx").Text);
            // Without any bids, the page shows the no-bids text.
            Assert.Contains("暂无竞标信息", browser.Get("/User/Content/ReleaseManager.aspx").Text);
            string byTitle = browser.Get("/User/Content/ReleaseManager.aspx?NodeID=1&title=" + Uri.EscapeDataString("乙稿")).Text;
            Assert.Contains("乙稿", byTitle);
            Assert.DoesNotContain("甲稿", byTitle);
            string byStatus = browser.Get("/User/Content/ReleaseManager.aspx?NodeID=1&status=-1").Text;
            Assert.Contains("丙稿", byStatus);
            Assert.DoesNotContain("乙稿", byStatus);
            // dType=2 lists the status-99 item and not the status -1 one.
            string byType = browser.Get("/User/Content/ReleaseManager.aspx?NodeID=1&dType=2").Text;
            Assert.Contains("乙稿", byType);
            Assert.DoesNotContain("丙稿", byType);
            // type=2 matches nothing, because every item here is model 1.
            Assert.Contains("没有任何信息", browser.Get("/User/Content/ReleaseManager.aspx?NodeID=1&type=2").Text);
        }

        [Fact]
        public void ManagerRefusesNodeClosedToTheGroup()
        {
            Browser browser = site.NewMember();
            Assert.Contains("很抱歉！您没有权限在该栏目下发布信息！", browser.Get("/User/Content/ReleaseManager.aspx?NodeID=3").Text);
        }

        [Fact]
        public void LeftMenuFollowsTheGroupsCompanyGroup()
        {
            // A default member gets the PersonHouse link. Members of groups with CompanyGroup 1
            // get the company management link instead.
            Assert.Contains("href=\"../../CN/nite/PersonHouse.aspx\"", site.NewMember().Get("/User/Left.aspx").Html);
            Assert.Contains("href=\"../../CN/nite/Content/CompanyHouseManage.aspx\"", site.NewGroupMember(1, true, true).Get("/User/Left.aspx").Html);
            Page other = site.NewGroupMember(2, true, true).Get("/User/Left.aspx");
            // CompanyGroup 2 gets an alert and no video room menu entry.
            Assert.Contains("window.alert('对不起，您无权进入！')", other.Html);
            Assert.DoesNotContain("视频房间申请", other.Html);
        }
    }
}
