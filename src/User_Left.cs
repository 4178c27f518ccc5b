/*
 * Builds the left-menu link for applying for a video room, choosing the target page by the company
 * group of the logged-in user's group.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.Components;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;

public partial class User_Left : System.Web.UI.Page
{
    B_User buser = new B_User();
    B_Group bgroup = new B_Group();
    protected void Page_Load(object sender, EventArgs e)
    {
        function.SetPageNoCache();
        buser.CheckIsLogin();
        int userid = buser.GetLogin().UserID;
        int CompanyGroup = bgroup.GetByID(buser.GetLogin().GroupID).CompanyGroup;
        // CompanyGroup 0 and 1 pick different application pages in the main_right frame; any other
        // value writes an alert script and leaves lt_src unset.
        switch (CompanyGroup)
        {
        case 0://视频聊天公司类型
            lt_src.Text = "<a href=\"../../CN/nite/PersonHouse.aspx\" target=\"main_right\" >视频房间申请</a>";
            break;
        case 1://企业视频公司类型
            lt_src.Text = "<a href=\"../../CN/nite/Content/CompanyHouseManage.aspx\" target=\"main_right\" >视频房间申请</a>";
            break;
        default:
            Response.Write("<script>window.alert('对不起，您无权进入！')</script>");
            break;
        }
    }
}
