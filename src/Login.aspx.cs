/*
 * Signs a member in from the login form. On success the browser is sent to the release page;
 * otherwise an error is shown.
 */
using System;
using System.Web.UI.WebControls;
using EvreTix.BLL;

//会员登录
public class User_Login : System.Web.UI.Page
{
    protected TextBox TxtUserName;
    protected TextBox TxtPassword;
    protected Button BtnLogin;
    protected Label LblMessage;
    private B_User buser = new B_User();

    protected void BtnLogin_Click(object sender, EventArgs e)
    {
        if (buser.Login(TxtUserName.Text.Trim(), TxtPassword.Text))
        {
            Response.Redirect("Content/IRelease.aspx");
        }
        // Response.Redirect ends the request by default, so this text is set only when Login
        // returns false.
        LblMessage.Text = "用户名或密码错误！";
    }
}
