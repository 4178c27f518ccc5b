/*
 * Runs one favourites scenario against each of the three favourite list pages named in the
 * InlineData rows. A fresh member's favourites are written straight into ZL_Favorite, and the test
 * then drives the page through plain GETs and form posts. It checks the empty marker, that only
 * the member's own rows appear, the thumbnail markup, narrowing by type and NodeID, page size and
 * page number, title search, batch and single delete, and a node the member's group may not view.
 */
using Xunit;

namespace EvreTix.Tests
{
    [Collection("site")]
    public class FavouriteTests
    {
        private readonly SiteFixture site;

        public FavouriteTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Inserts one favourite row owned by the given browser's user, with InfoID fixed at 1 and
        /// the current local time. The call order sets the list's newest-first order.
        /// </summary>
        private void AddFavourite(Browser owner, string title, int modelId, int nodeId, string thumb)
        {
            site.Query("INSERT INTO ZL_Favorite (UserID, InfoID, Title, ModelID, NodeID, Thumb, FavoriteTime) VALUES (@p0, 1, @p1, @p2, @p3, @p4, datetime('now', 'localtime'))",
                owner.UserID, title, modelId, nodeId, thumb);
        }

        [Theory]
        [InlineData("MyFavite_Shop")]
        [InlineData("UserShop")]
        [InlineData("MyFavori")]
        public void FavouritesListPageSearchAndDelete(string pageName)
        {
            string url = "/User/Content/" + pageName + ".aspx";
            Browser browser = site.NewMember();
            // Before any rows exist, the page shows the element with id noconten.
            Assert.Contains("id=\"noconten\"", browser.Get(url).Html);
            AddFavourite(browser, "收藏文章甲", 1, 2, "UploadFiles/Pic.JPG");
            AddFavourite(browser, "收藏文章乙", 1, 2, "");
            AddFavourite(browser, "收藏商品", 2, 4, "");
            // The row belongs to a second fresh member, so it must not appear on this member's
            // list.
            AddFavourite(site.NewMember(), "别人的收藏", 1, 2, "");

            Page page = browser.Get(url);
            Assert.DoesNotContain("id=\"noconten\"", page.Html);
            Assert.Contains("收藏文章甲", page.Text);
            Assert.DoesNotContain("别人的收藏", page.Text);
            // The MyFavori page is not checked for thumbnail markup.
            if (pageName != "MyFavori")
            {
                // The stored thumb "UploadFiles/Pic.JPG" is expected lowercased and rooted with a
                // slash.
                Assert.Contains("<img src=/uploadfiles/pic.jpg border=0 width=60 height=45>", page.Html);
            }
            // type=1 and NodeID=2 keep only the two model-1, node-2 articles. The product row has
            // model 2 and node 4, so it drops out.
            Page narrowed = browser.Get(url + "?type=1&NodeID=2");
            Assert.Contains("收藏文章乙", narrowed.Text);
            Assert.DoesNotContain("收藏商品", narrowed.Text);

            // With a page size of 1, the three newest-first rows are 收藏商品, 收藏文章乙 and 收藏文章甲, so
            // page 2 holds only 收藏文章乙.
            Page paged = browser.Get(url + "?txtPage=1&CurrentPage=2");
            Assert.Contains("收藏文章乙", paged.Text);
            Assert.DoesNotContain("收藏商品", paged.Text);
            // The next-page link goes to page 3 and carries the type, NodeID and page size as
            // query values.
            Assert.Contains("<a href=?Currentpage=3&type=0&NodeID=0&txtPage=1>下一页</a>", paged.Html);
            //a page size below one keeps the default; a new page size starts again at page 1
            Assert.Contains("收藏商品", browser.Post(page, "txtPage", "0").Text);
            // Three rows at two per page make 2 pages. Posting the new size from page 3 lands on
            // page 1.
            Assert.Contains("第 1/2 页", browser.Post(browser.Get(url + "?txtPage=1&CurrentPage=3"), "txtPage", "2").Text);

            Page found = browser.Post(page, "TxtSearchTitle", "商品", "Button1", "搜索");
            Assert.Contains("收藏商品", found.Text);
            Assert.DoesNotContain("收藏文章", found.Text);

            //rows are newest first: ctl02 is 收藏商品, ctl03 收藏文章乙
            Page afterBatch = browser.Post(page, "Egv$ctl02$chkSel", "on", "Egv$ctl03$chkSel", "on", "Button2", "批量删除");
            Assert.DoesNotContain("收藏商品", afterBatch.Text);
            Assert.DoesNotContain("收藏文章乙", afterBatch.Text);
            // After the batch delete, only 收藏文章甲 is left, in the first row (ctl02), and its own
            // delete button removes it.
            Page afterSingle = browser.Post(afterBatch, "Egv$ctl02$BtnDel", "删除");
            Assert.Contains("id=\"noconten\"", afterSingle.Html);
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM ZL_Favorite WHERE UserID=@p0", browser.UserID));

            // Node 3 is refused to the member's default group.
            Assert.Contains("您的权限不能浏览此节点内容", browser.Get(url + "?NodeID=3").Text);
        }
    }
}
