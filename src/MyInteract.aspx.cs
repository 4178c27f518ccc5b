/*
 * Page class whose load handler does nothing.
 */
using System;
using System.Web.UI;

public class User_Content_MyInteract : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
