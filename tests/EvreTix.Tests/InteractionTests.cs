/*
 * Tests the member pages for interaction items: the pub list at UserPub.aspx and the record list
 * at ManagePub.aspx. Items come from site.AddItem, and records are written directly into
 * ZL_Pub_Message for a given member and item. The tests check filtering by owner, status and
 * keyword. They check that delete refuses items the member did not post, that a group without the
 * delete right cannot delete, and that ManagePub deletes only the member's own records.
 */
using Xunit;

namespace EvreTix.Tests
{
    [Collection("site")]
    public class InteractionTests
    {
        private readonly SiteFixture site;

        public InteractionTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Inserts a record with Pubupid 1 under the member's name and id, pointing at the item
        /// contentId, and returns the new row id from last_insert_rowid.
        /// </summary>
        private long AddRecord(Browser member, int contentId, string title)
        {
            return (long)site.Scalar("INSERT INTO ZL_Pub_Message (Pubupid, PubUserName, PubUserID, PubContentid, PubTitle, PubContent, PubAddTime)"
                + " VALUES (1, @p0, @p1, @p2, @p3, '内容', datetime('now', 'localtime')); SELECT last_insert_rowid()", member.UserName, member.UserID, contentId, title);
        }

        [Fact]
        public void PubPageListsFiltersDeletesAndShowsWhatITookPartIn()
        {
            Browser browser = site.NewMember();
            // Status defaults to 0. The next item uses 99, so the status filter can tell the two
            // apart.
            site.AddItem(5, "互动待审", browser.UserName);
            site.AddItem(5, "互动已审", browser.UserName, 99);
            int others = site.AddItem(5, "别人的互动", "member");
            // The member takes part in someone else's item only through this record, which feeds
            // the LinkButton4 view below.
            AddRecord(browser, others, "参与");

            Page page = browser.Get("/User/Content/UserPub.aspx?NodeID=5");
            Assert.Contains("<a href='AddContent.aspx?ModelID=1&NodeID=5'>发布文章互动</a>", page.Html);
            Assert.Contains("互动待审", page.Text);
            Assert.DoesNotContain("别人的互动", page.Text);
            // Choosing 2 in DropDownList1 together with the keyword lists only the status-99 item.
            Page approved = browser.Post(page, "DropDownList1", "2", "TxtSearchTitle", "互动", "Btn_Search", "搜索");
            Assert.Contains("互动已审", approved.Text);
            Assert.DoesNotContain("互动待审", approved.Text);
            Page byKeyword = browser.Post(page, "TxtSearchTitle", "待审", "Btn_Search", "搜索");
            Assert.Contains("互动待审", byKeyword.Text);
            Assert.DoesNotContain("互动已审", byKeyword.Text);

            //rows are newest first: ctl03 is 互动待审
            Page afterDelete = browser.Post(page, "Egv$ctl03$BtnDel", "删除");
            Assert.DoesNotContain("互动待审", afterDelete.Text);
            // Deleting an item writes a ZL_Log row for the member with category Content.
            Assert.Equal("Content", site.Scalar("SELECT Category FROM ZL_Log WHERE UserName=@p0", browser.UserName));

            // A postback on LinkButton4 switches the list to items the member has a record on, not
            // items they posted.
            Page tookPart = browser.Post(page, "__EVENTTARGET", "LinkButton4");
            Assert.Contains("别人的互动", tookPart.Text);
            Assert.DoesNotContain("互动已审", tookPart.Text);
            Assert.Contains("您只能删除自己发布的内容!", browser.Post(tookPart, "Egv$ctl02$BtnDel", "删除").Text);
            // The refused delete leaves the other member's item at status 0.
            Assert.Equal(0L, site.Scalar("SELECT Status FROM ZL_CommonModel WHERE GeneralID=@p0", others));

            //a node with no pub lists nothing
            site.AddItem(2, "栏目稿件", browser.UserName);
            Assert.DoesNotContain("栏目稿件", browser.Get("/User/Content/UserPub.aspx?NodeID=2").Text);
        }

        [Fact]
        public void PubDeleteNeedsTheGroupsDeleteRight()
        {
            // The new group has the view right on every node but not the delete right.
            Browser browser = site.NewGroupMember(0, true, false);
            site.AddItem(5, "不能删的互动", browser.UserName);
            Page page = browser.Get("/User/Content/UserPub.aspx?NodeID=5");
            Assert.Contains("您的权限不能在此节点删除内容!", browser.Post(page, "Egv$ctl02$BtnDel", "删除").Text);
        }

        [Fact]
        public void ManagePubListsAndDeletesOwnRecords()
        {
            Browser browser = site.NewMember();
            Browser other = site.NewMember();
            int item = site.AddItem(5, "留言对象", "member");
            long first = AddRecord(browser, item, "我的留言一");
            AddRecord(browser, item, "我的留言二");
            long theirs = AddRecord(other, item, "别人的留言");

            Page page = browser.Get("/User/ManagePub.aspx");
            // The row shows a pub name for Pubupid 1, then the record title.
            Assert.Contains("<td>在线留言</td><td>我的留言一</td>", page.Html);
            Assert.Contains("我的留言二", page.Text);
            Assert.DoesNotContain("别人的留言", page.Text);
            // The total counts only this member's two records, not the third one that belongs to
            // the other member.
            Assert.Contains("共 2 条", page.Text);
            Assert.Contains("我的留言一", browser.Get("/User/ManagePub.aspx?pubID=1").Text);
            // Both records use Pubupid 1, so the pubID=2 filter finds none.
            Assert.Contains("共 0 条", browser.Get("/User/ManagePub.aspx?pubID=2").Text);

            // Deletion is a GET with menu=del, the record id and the pub id.
            Page afterDelete = browser.Get("/User/ManagePub.aspx?menu=del&id=" + first + "&pubid=1");
            Assert.DoesNotContain("我的留言一", afterDelete.Text);
            Assert.Contains("我的留言二", afterDelete.Text);
            browser.Get("/User/ManagePub.aspx?menu=del&id=" + theirs + "&pubid=1");
            // A delete request for another member's record leaves that row in place.
            Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM ZL_Pub_Message WHERE ID=@p0", theirs));
        }
    }
}
