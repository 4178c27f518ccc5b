/*
 * Puts the configured site name into LblSiteName on every load; the Status property only stores
 * and returns a string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.Common;
using EvreTix.Components;

public partial class User_Content_IRelease : System.Web.UI.Page
{
    private string status;
    public string Status
    {
        get { return status; }
        set { status = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        LblSiteName.Text = SiteConfig.SiteInfo.SiteName;
    }
}
