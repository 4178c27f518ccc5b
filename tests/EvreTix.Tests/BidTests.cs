/*
 * Drives the member bid pages with signed-in Browsers against the shared site fixture, and checks
 * both the returned HTML and the database rows. Bids are added directly with AddBid. The owner's
 * CommentList page must then count them, disable choosing the owner's own bid, record winners in
 * ZL_Bider and send attachments as downloads. MyCommentList must list, search and delete only the
 * member's own bids. Repeater and grid rows are named ctl00, ctl01 and so on in newest-first
 * order, so the control names a test posts depend on the order in which its bids were added.
 */
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace EvreTix.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, so these share one running site
    /// and database without overlapping.
    /// </summary>
    [Collection("site")]
    public class BidTests
    {
        private readonly SiteFixture site;

        /// <summary>
        /// xUnit passes in the single SiteFixture shared by the "site" collection.
        /// </summary>
        public BidTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void CommentListCountsBidsAndChoosesWinners()
        {
            Browser owner = site.NewMember();
            Browser first = site.NewMember();
            Browser second = site.NewMember();
            int item = site.AddItem(2, "招标项目", owner.UserName);
            // Three supporting bids and one opposing bid give the 4, 3 and 1 counts checked below.
            // The owner's bid is added first, so it is the oldest and shows as the last row,
            // ctl03.
            site.AddBid(item, owner.UserID, "招标项目", true);
            site.AddBid(item, second.UserID, "招标项目", true);
            site.AddBid(item, second.UserID, "招标项目", false);
            int firstBid = site.AddBid(item, first.UserID, "招标项目", true, 1, "UploadFiles/bid.txt");

            Page page = owner.Get("/User/Content/CommentList.aspx?ID=" + item);
            Assert.Contains("共 4 条竞标，支持 3 条，反对 1 条", page.Text);
            Assert.Contains("<td>" + first.UserName + "</td><td>我支持</td>", page.Html);
            Assert.Contains("<td>" + second.UserName + "</td><td>我反对</td>", page.Html);
            Assert.Contains("<a href='/UploadFiles/bid.txt' target='_blank' >附件下载</a>", page.Html);
            //the owner's own bid can't be chosen
            Assert.Contains("name=\"Repeater1$ctl03$chkSel\" disabled=\"disabled\"", page.Html);

            //rows are newest first: ctl00 is the first bidder's
            page = owner.Post(page, "Repeater1$ctl00$chkSel", "on", "Button2", "选为中标");
            Assert.Contains("共 4 条竞标，支持 3 条，反对 1 条", page.Text);
            Assert.Contains("alt='中标'", page.Html);
            // A won bid's Status becomes 10. MyCommentListSearchesAndDeletesOwnBids sets 10 by
            // hand to reach the same state.
            Assert.Equal(10L, site.Scalar("SELECT Status FROM ZL_Comment WHERE CommentID=@p0", firstBid));
            // Rows[0] throws when no row exists, so this line also checks that choosing a winner
            // wrote a result row.
            DataRow bider = site.Query("SELECT * FROM ZL_Bider WHERE GeneralID=@p0", item).Rows[0];
            // Type is 1 with a single winning member and 2 once winners differ, as the next check
            // and OneBidderWinningTwiceIsANormalWin show.
            Assert.Equal(1L, bider["Type"]);
            Assert.Equal(first.UserID.ToString(), bider["CID"]);
            Assert.Equal((long)owner.UserID, bider["UID"]);

            //both bids of the second bidder win too: two different winners, still one result row
            owner.Post(page, "Repeater1$ctl01$chkSel", "on", "Repeater1$ctl02$chkSel", "on", "Button2", "选为中标");
            bider = site.Query("SELECT * FROM ZL_Bider WHERE GeneralID=@p0", item).Rows[0];
            Assert.Equal(2L, bider["Type"]);
            // CID joins the different winners with "|", here the second bidder's ID and then the
            // first's, for example "7|5", so the earlier winner is still listed.
            Assert.Equal(second.UserID + "|" + first.UserID, bider["CID"]);
            // COUNT(*) comes back as a long, hence 1L. A second choice updates the item's row
            // instead of adding another.
            Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM ZL_Bider WHERE GeneralID=@p0", item));
        }

        [Fact]
        public void OneBidderWinningTwiceIsANormalWin()
        {
            Browser owner = site.NewMember();
            Browser bidder = site.NewMember();
            int item = site.AddItem(2, "单人多标", owner.UserName);
            site.AddBid(item, bidder.UserID, "单人多标", true);
            site.AddBid(item, bidder.UserID, "单人多标", true);
            Page page = owner.Get("/User/Content/CommentList.aspx?ID=" + item);
            // Both chosen bids belong to one member, so CID holds that ID once, for example "5"
            // and not "5|5", and Type stays 1.
            owner.Post(page, "Repeater1$ctl00$chkSel", "on", "Repeater1$ctl01$chkSel", "on", "Button2", "选为中标");
            DataRow bider = site.Query("SELECT * FROM ZL_Bider WHERE GeneralID=@p0", item).Rows[0];
            Assert.Equal(1L, bider["Type"]);
            Assert.Equal(bidder.UserID.ToString(), bider["CID"]);
        }

        [Fact]
        public void CommentListPageDropDownShowsThatPage()
        {
            Browser owner = site.NewMember();
            int bidder = site.NewMember().UserID;
            int item = site.AddItem(2, "多页竞标", owner.UserName);
            // 23 bids fill page one and leave 3 for page two, which means 20 rows per page.
            for (int i = 0; i < 23; i++)
            {
                site.AddBid(item, bidder, "多页竞标", true);
            }
            // Setting __EVENTTARGET to DropDownList1 raises its postback. The page answers with a
            // redirect carrying Currentpage=2, which HttpClient follows, so Url is the target.
            Page page = owner.Post(owner.Get("/User/Content/CommentList.aspx?ID=" + item), "DropDownList1", "2", "__EVENTTARGET", "DropDownList1");
            Assert.Equal("/User/Content/CommentList.aspx?Currentpage=2&ID=" + item, page.Url.PathAndQuery);
            Assert.Contains("第 2/2 页", page.Text);
            Assert.Equal(3, Regex.Matches(page.Text, "我支持").Count);
        }

        [Fact]
        public void AttachmentIsSentAsADownload()
        {
            Browser owner = site.NewMember();
            int item = site.AddItem(2, "附件项目", owner.UserName);
            // The bid stores a path relative to the site, and the file is then created under
            // SiteDir at that same path.
            site.AddBid(item, site.NewMember().UserID, "附件项目", true, 0, "UploadFiles/test-bid.txt");
            string file = Path.Combine(site.SiteDir, "UploadFiles", "test-bid.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "bid file");
            try
            {
                // The row's download button returns the file itself, so Html holds the file's body
                // instead of a page.
                Page download = owner.Post(owner.Get("/User/Content/CommentList.aspx?ID=" + item), "Repeater1$ctl00$BtnUpload", "下载");
                Assert.Equal("attachment", download.Response.Content.Headers.ContentDisposition.DispositionType);
                Assert.Equal("test-bid.txt", download.Response.Content.Headers.ContentDisposition.FileName);
                Assert.Equal("bid file", download.Html);
            }
            finally
            {
                // Runs even when an assert fails, so the UploadFiles folder is removed before
                // later tests.
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }

        [Fact]
        public void MyCommentListSearchesAndDeletesOwnBids()
        {
            Browser browser = site.NewMember();
            Browser other = site.NewMember();
            // Both items are owned by "member", so only this member's bids decide what the list
            // shows.
            int won = site.AddItem(2, "竞标甲", "member");
            int lost = site.AddItem(2, "竞标乙", "member");
            // The won item's bid is added first, so it is the older row and is listed after the
            // lost item.
            site.AddBid(won, browser.UserID, "竞标甲", true, 2);
            // Status 10 marks every bid on this item as won, the state the list shows as won.
            site.Query("UPDATE ZL_Comment SET Status=10 WHERE GeneralID=@p0", won);
            site.AddBid(lost, browser.UserID, "竞标乙", true);
            site.AddBid(lost, other.UserID, "竞标乙", true);

            Page page = browser.Get("/User/Content/MyCommentList.aspx");
            string text = page.Text;
            Assert.True(text.IndexOf("竞标乙") < text.IndexOf("竞标甲"), "newest first");
            Assert.Contains(">竞标甲</a>", page.Html);
            Assert.Contains("中标", text.Substring(text.IndexOf("竞标甲")));
            // The slice runs from the lost item's title up to the won item's, so only the lost
            // row's status text is checked.
            Assert.Contains("未中标", text.Substring(text.IndexOf("竞标乙"), text.IndexOf("竞标甲") - text.IndexOf("竞标乙")));

            Page byTitle = browser.Post(page, "TxtSearchTitle", "竞标甲", "Btn_Search", "搜索");
            Assert.Contains("竞标甲", byTitle.Text);
            Assert.DoesNotContain("竞标乙", byTitle.Text);
            // DropDownList1 value 1 switches the search to item IDs, so the text box carries the
            // lost item's ID.
            Page byId = browser.Post(page, "DropDownList1", "1", "TxtSearchTitle", lost.ToString(), "Btn_Search", "搜索");
            Assert.Contains("竞标乙", byId.Text);
            Assert.DoesNotContain("竞标甲", byId.Text);

            // The grid's header row takes ctl01, so the first data row is ctl02. Newest first,
            // that row is the bid on the lost item.
            Page afterDelete = browser.Post(page, "Egv$ctl02$chkSel", "on", "btnDeleteAll", "批量删除");
            Assert.DoesNotContain("竞标乙", afterDelete.Text);
            Assert.Contains("竞标甲", afterDelete.Text);
            //the other member's bid on that item stays
            Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM ZL_Comment WHERE GeneralID=@p0", lost));
        }
    }
}
