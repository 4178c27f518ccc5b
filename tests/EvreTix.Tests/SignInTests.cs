/*
 * Tests sign-in with a browser that is not yet signed in. A wrong password shows an error, and an
 * anonymous request to ReleaseManager ends on the login page. The seeded member account opens
 * IRelease.aspx, whose two iframes load the node tree and the manager in the main_right frame.
 */
using Xunit;

namespace EvreTix.Tests
{
    [Collection("site")]
    public class SignInTests
    {
        private readonly SiteFixture site;

        public SignInTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void WrongPasswordIsRefusedAndVisitorIsSentToSignIn()
        {
            Browser browser = new Browser(site.BaseUrl);
            Page page = browser.Post(browser.Get("/User/Login.aspx"), "TxtUserName", "member", "TxtPassword", "wrong", "BtnLogin", "登录");
            Assert.Contains("用户名或密码错误", page.Text);
            Assert.EndsWith("/User/Login.aspx", browser.Get("/User/Content/ReleaseManager.aspx").Url.AbsolutePath);
        }

        [Fact]
        public void SeedMemberOpensTheReleaseCentre()
        {
            Browser browser = new Browser(site.BaseUrl);
            browser.Login("member", "member123");
            Page page = browser.Get("/User/Content/IRelease.aspx");
            Assert.Contains("EvreTix 会员中心", page.Text);
            Assert.Contains("<iframe src=\"ReleaseNodeTree.aspx\"", page.Html);
            Assert.Contains("<iframe src=\"ReleaseManager.aspx\" name=\"main_right\"", page.Html);
        }
    }
}
