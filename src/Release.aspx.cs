/*
 * Builds a grid page where a logged-in member enters several content items at once for one model
 * and node, then saves each row that has a title as a content record. On load, Page_Load requires
 * a login, keeps ModelID and NodeID from the query string in hidden fields, renders the input grid
 * with GetPageTalbe, checks the group promotion setting, and walks the node and its ancestors
 * through GetNodePreate and GetMethod to check publishing rights. Button1_Click reads the posted
 * txt_{row}_{field} inputs, builds a field/type/value table per row, adds the content, updates
 * keywords, writes a log, grants experience and deducts points and money from the user. The row
 * count travels between render and postback in HiddenField1.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.BLL;
using EvreTix.Components;

public partial class User_Content_Release : System.Web.UI.Page
{
    /// <summary>
    /// Business-layer helpers created fresh for each request; bll supplies the field lists used
    /// both to render the grid and to read the posted values back.
    /// </summary>
    B_User buser = new B_User(); B_ModelField bll = new B_ModelField(); B_Content bcontent = new B_Content();
    protected B_Node bnode = new B_Node();
    B_Model bmodel = new B_Model();
    protected B_Sensitivity sll = new B_Sensitivity();
    protected B_UserPromotions ups = new B_UserPromotions();
    /// <summary>
    /// Must be set before GetNodePreate runs, because GetMethod reads its GroupID and Status;
    /// Button1_Click reloads it before saving.
    /// </summary>
    public M_UserInfo UserInfo;
    protected void Page_Load(object sender, EventArgs e)
    {
        buser.CheckIsLogin();
        buser.GetLogin();
        // The hidden fields keep the query-string IDs across postbacks, and GetPageTalbe and
        // Button1_Click read them from here rather than from the query string.
        HiddenField2.Value = Request.QueryString["ModelID"];
        HiddenField3.Value = Request.QueryString["NodeID"];
        // Runs on every load, postbacks included, so the grid is rebuilt each time.
        GetPageTalbe();
        UserInfo = buser.GetLogin();
        //会员组中允许添加权限
        M_UserPromotions uinfo = ups.GetSelect(DataConverter.CLng(Request.QueryString["NodeID"]), UserInfo.GroupID);
        // A promotion record with pid 0 counts as no setting for this node and group, so only an
        // existing record whose addTo is not 1 blocks adding.
        if (uinfo.pid != 0 && uinfo.addTo != 1)
        {
            function.WriteErrMsg("您所在会员组无添加权限！");
        }
        GetNodePreate(DataConverter.CLng(Request.QueryString["NodeID"]));
    }
    /// <summary>
    /// 用于栏目发布权限继承
    /// </summary>
    /// <param name="prentid"></param>
    private void GetNodePreate(int prentid)
    {
        // Each node in the chain, from the given one up to the first whose ParentID is 0 or less,
        // is checked in turn, so a restriction on any ancestor also applies to the child; for node
        // 12 with parent 5 and grandparent 0, nodes 12 and then 5 are checked.
        M_Node nodeinfo = bnode.GetNodeXML(prentid);
        GetMethod(nodeinfo); //判断是否具有发布权限
        if (nodeinfo.ParentID > 0)
        {
            GetNodePreate(nodeinfo.ParentID);
        }
    }

    /// <summary>
    /// Wraps the node's Purview fragment in a Purview root element so it loads as one XML document,
    /// then applies its comma-separated input list to the current user; a null or empty Purview
    /// imposes no restriction.
    /// </summary>
    private void GetMethod(M_Node nodeinfo)
    {
        if ((nodeinfo.Purview != null) && (nodeinfo.Purview != ""))
        {
            string purview = nodeinfo.Purview;
            purview = "<Purview>" + purview + "</Purview>";
            XmlDocument myXml = new XmlDocument();
            myXml.LoadXml(purview);
            // Each of these elements must be present, since SelectSingleNode returns null for a
            // missing element and reading InnerText on it throws.
            string view = myXml.SelectSingleNode("//View").InnerText;
            string ViewGroup = myXml.SelectSingleNode("//ViewGroup").InnerText;
            string ViewSonGroup = myXml.SelectSingleNode("//ViewSunGroup").InnerText;
            string input = myXml.SelectSingleNode("//input").InnerText;
            string forum = myXml.SelectSingleNode("//forum").InnerText;
            if ((input != null) && (input != ""))
            {
                // Commas on both sides let each entry match as a whole token: input "3,-1" becomes
                // ",3,-1,", so group 3 matches ",3," while group 33 would not.
                string inputlist = "," + input + ",";
                // If -2 is listed, only users whose Status is 2 or 4 pass; otherwise, if -1 is
                // listed, the user needs Status 0; otherwise the user's GroupID must appear in the
                // list.
                if (inputlist.IndexOf(",-2,") == -1)
                {
                    //没有审核权限
                    if (inputlist.IndexOf(",-1,") == -1)// //信息发布者无审核权限
                    {
                        if (inputlist.IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1)
                        {
                            function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                            return;
                        }
                    }
                    else //表示用户组
                    {
                        // Status is read from a fresh GetLogin call here rather than from
                        // UserInfo.
                        if (this.buser.GetLogin().Status != 0)
                        {
                            function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                            return;
                        }
                    }
                }
                else//审核权限
                {
                    if ((UserInfo.Status != 2) && (UserInfo.Status != 4))
                    {
                        function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                        return;
                    }
                }
            }
            else
            {
                // A Purview that is present but has an empty input element denies publishing to
                // every user.
                function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
            }
        }
    }

    /// <summary>
    /// Renders the entry grid as one HTML string into ModelHtml: a header row of field aliases,
    /// then one row of text inputs per entry row. Inputs are named txt_{row}_{FieldName}, the
    /// pattern Button1_Click uses to read values back.
    /// </summary>
    public void GetPageTalbe()
    {
        int ModelID = DataConverter.CLng(HiddenField2.Value);
        int NodeID = DataConverter.CLng(HiddenField2.Value);
        // Repeater1 is bound to the same field list; CheckBox2_CheckedChanged toggles the
        // CheckBox1 inside each of its items.
        Repeater1.DataSource = bll.GetIslotsizeField(ModelID);
        Repeater1.DataBind();
        int row = 0;
        // The row count comes from the query string's row value and defaults to 20 when that is
        // missing or not a number; on postback the count stored in HiddenField1 is used instead.
        try
        {
            row = int.Parse(Request.QueryString["row"]);
        }
        catch
        {
            row = 20;
        }
        if (Page.IsPostBack)
        {
            row = DataConverter.CLng(HiddenField1.Value);//页面上的行数
        }
        string html = @"<tbody><tr style="" padding-top: 1px;""><th class=""checkbox""><div>NO.</div></th>";
        IList<M_ModelField> nlist = bll.GetIslotsizeField(ModelID);
        HiddenField4.Value = nlist.Count.ToString();
        // Header cells are added only for fields whose Islotsize is true, and fields with
        // IsNotNull get a red asterisk.
        for (int j = 0; j < nlist.Count; j++)
        {
            if (nlist[j].Islotsize == true)
            {
                if (nlist[j].IsNotNull == true)
                {
                    html = html + "<th><div>" + nlist[j].FieldAlias.ToString() + "<span style=\"color:Red\">*</span></div></th>";
                }
                else
                {
                    html = html + "<th><div>" + nlist[j].FieldAlias.ToString() + "</div></th>";
                }
            }
        }
        html = html + @"<th width=""5%""><div><img src=""../Images/add.gif"" alt=""添加行"" onMouseOver=""OverImg(this)"" onMouseOut=""OutImg(this)"" onclick=""addRow()""></div></th></tbody><tbody id=""maintr"">";
        int i;
        int k = 0;
        for (i = 0; i < row; i++)
        {
            // Rows are numbered from 1 for display, while input ids and names use the zero-based
            // index, so row 0's Title field becomes txt_0_Title.
            html = html + "<tr><td>" + (i + 1).ToString() + "</td>";
            for (int j = 0; j < nlist.Count; j++)
            {
                html = html + "<td><input type=\"text\"  class=\"addinput required\" id=\"txt_" + i + "_" + nlist[j].FieldName + "\" name=\"txt_" + i + "_" + nlist[j].FieldName + "\" value=\"\" ></td>";
            }
            html = html + "<td><img src=\"../Images/dec.gif\" alt=\"减少行数\" onmouseover=\"OverImg(this)\" onmouseout=\"OutImg(this)\" onClick=\"delRow()\"></td></tr>";
            k = i;
        }
        // k holds the last row index, so k + 1 equals row whenever row is positive; when row is 0
        // or less the loop does not run and the stored count is 1.
        HiddenField1.Value = (k + 1).ToString();
        html = html + "</tbody><div id=\"html\" runat=\"server\"></div>";
        ModelHtml.Text = html;
    }
    /// <summary>
    /// Any value that DataConverter.CBool treats as true yields a green check mark; anything else
    /// yields a red cross.
    /// </summary>
    public string GetIslotsize(string Islotsize)
    {
        if (DataConverter.CBool(Islotsize))
        {
            return "<font color=\"green\">√</font>";
        }
        else
        {
            return "<font color=\"red\">×</font>";
        }
    }
    /// <summary>
    /// Sets each repeater item's CheckBox1 to match CheckBox2, so CheckBox2 works as a select-all
    /// or clear-all switch.
    /// </summary>
    protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
    {
        for (int i = 0; i < Repeater1.Items.Count; i++)
        {
            CheckBox CheckBox1 = (CheckBox)Repeater1.Items[i].FindControl("CheckBox1");
            if (CheckBox2.Checked == true)
            {
                CheckBox1.Checked = true;
            }
            else
            {
                CheckBox1.Checked = false;
            }
        }
    }
    /// <summary>
    /// Saves one content record per grid row whose Title input is present and non-empty, skipping
    /// the others. For each saved row it checks required fields, builds the table passed to
    /// AddContent, then updates keywords, the log, experience, the user's balances and the site's
    /// MastMoney total before finally redirecting to MyContent.aspx for the node.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        UserInfo = buser.GetLogin();
        int NodeID = DataConverter.CLng(HiddenField3.Value);
        int ModelID = DataConverter.CLng(HiddenField2.Value);
        M_Model mm = bmodel.GetModelById(ModelID);
        string TableName = mm.TableName;
        // The count written into HiddenField1 when the grid was rendered bounds the loop below;
        // int.Parse throws if it is not a number.
        int row = int.Parse(HiddenField1.Value.ToString());

        string flist = "";
        // Joins every posted key that contains txt_ with '=' as a separator, so the optional fixed
        // columns below can be detected by a substring search on this one string.
        for (int l = 0; l < Request.Form.Keys.Count; l++)
        {
            if (Request.Form.Keys[l].ToString().IndexOf("txt_") > -1)
            {
                flist = flist + "=" + Request.Form.Keys[l].ToString();
            }
        }

        // dt is the model's field list from GetModelFieldList; each of its rows adds at least one
        // row to mtable.
        DataTable dt = bll.GetModelFieldList(ModelID).Tables[0];

        for (int j = 0; j < row; j++)
        {
            // Accumulates this row's MoneyType2 values that are marked user-owned; the total is
            // later taken from the user's points and added to the site's MastMoney.
            double sum = 0;//本行点数
            string tags = "";
            M_CommonData cdinfo = new M_CommonData();

            // The per-row name/type/value table handed to AddContent; file size and thumbnail
            // fields get extra rows beside the field's own row.
            DataTable mtable = new DataTable();
            mtable.Columns.Add(new DataColumn("FieldName", typeof(string)));
            mtable.Columns.Add(new DataColumn("FieldType", typeof(string)));
            mtable.Columns.Add(new DataColumn("FieldValue", typeof(string)));

            if ((this.Page.Request.Form["txt_" + j + "_Title"] != null) && (this.Page.Request.Form["txt_" + j + "_Title"].ToString() != ""))
            {
                //---------是否能为空的判断区域
                try
                {
                    #region field
                    foreach (DataRow dr in dt.Rows)
                    {
                        //在这里 判断 某几个关键字段的输入
                        if (DataConverter.CBool(dr["IsNotNull"].ToString()) == true)
                        {
                            if (string.IsNullOrEmpty(Page.Request.Form["txt_" + j + "_" + dr["FieldName"].ToString()]))
                            {
                                function.WriteErrMsg(dr["FieldAlias"].ToString() + "不能为空!请检查管理员是否给出添加权限！");
                                return;
                            }
                        }
                        //---------相关文件的判断区域--字段中录入文件的==============================
                        if (dr["FieldType"].ToString() == "FileType")
                        {
                            // Content holds comma-separated key=value settings; for FileType the
                            // first value is a flag and the second names the field that receives
                            // the file size, so "x=1,y=Size" gives the flag true and SizeField
                            // "Size".
                            string[] pathlist = dr["Content"].ToString().Split(',');
                            bool showreplacelist = DataConverter.CBool(pathlist[0].Split('=')[1]);
                            string SizeField = pathlist[1].Split('=')[1];
                            if (showreplacelist == true)
                            {
                                if (SizeField != "")
                                {
                                    DataRow mrow = mtable.NewRow();
                                    mrow[0] = SizeField;
                                    mrow[1] = "FileSize";
                                    mrow[2] = this.Page.Request.Form["txt_" + j + "_" + SizeField];
                                    mtable.Rows.Add(mrow);
                                }
                            }
                        }
                        //---------点数计算=================================
                        if (dr["FieldType"].ToString() == "MoneyType2")
                        {
                            string[] pathlist = dr["Content"].ToString().Split(',');
                            // The value of the eighth setting (index 7) decides whether this field
                            // counts toward sum; only the exact string "1" does.
                            string allowUserOwn = pathlist[7].Split('=')[1];
                            if (allowUserOwn == "1")
                            {
                                sum = sum + DataConverter.CDouble(this.Page.Request.Form["txt_" + j + "_" + dr["FieldName"].ToString()]);
                            }
                        }
                        //添加缩略图地址
                        if (dr["FieldType"].ToString() == "MultiPicType")
                        {
                            // For MultiPicType the first setting enables a thumbnail and the
                            // second names the thumbnail field, whose posted value is stored as an
                            // extra ThumbField row.
                            string[] pathlist = dr["Content"].ToString().Split(',');
                            bool showIsthumb = DataConverter.CBool(pathlist[0].Split('=')[1]);
                            string ThumbField = pathlist[1].Split('=')[1];
                            if (showIsthumb == true && ThumbField != "")
                            {
                                if (string.IsNullOrEmpty(this.Page.Request.Form["txt_" + j + "_" + ThumbField]))
                                {
                                    function.WriteErrMsg("特定字段未开发此项添加权限，请联系管理员开放此权限！");
                                }

                                DataRow mrow = mtable.NewRow();
                                mrow[0] = ThumbField;
                                mrow[1] = "ThumbField";
                                mrow[2] = this.Page.Request.Form["txt_" + j + "_" + ThumbField];
                                mtable.Rows.Add(mrow);
                            }
                        }
                        // Every model field gets its own row; values of the text, multiline text
                        // and multiline HTML types pass through ProcessSen before they are stored.
                        DataRow amrow = mtable.NewRow();
                        amrow[0] = dr["FieldName"].ToString();
                        string ftype = dr["FieldType"].ToString();
                        amrow[1] = ftype;
                        string fVal = this.Page.Request.Form["txt_" + j + "_" + dr["FieldName"].ToString()];
                        if (ftype == "TextType" || ftype == "MultipleTextType" || ftype == "MultipleHtmlType")
                        {

                            fVal = sll.ProcessSen(fVal);
                        }
                        amrow[2] = fVal;
                        mtable.Rows.Add(amrow);
                    }
                    #endregion 
                    // Fixed metadata for new items: status, elite level and default skin start at
                    // 0, and the info, special, template and PDF references are empty.
                    cdinfo.NodeID = NodeID;
                    cdinfo.ModelID = ModelID;
                    cdinfo.TableName = TableName;
                    cdinfo.EliteLevel = 0;
                    cdinfo.Status = 0;
                    cdinfo.DefaultSkins = 0;
                    cdinfo.InfoID = "";
                    cdinfo.SpecialID = "";
                    cdinfo.Template = "";
                    cdinfo.PdfLink = "";
                    cdinfo.Title = this.Page.Request.Form["txt_" + j + "_Title"].ToString();
                    // Optional columns are copied only when a matching key was posted; Inputer
                    // falls back to the logged-in user's name when it is the empty string.
                    if (flist.IndexOf("txt_" + j + "_Inputer") > -1)
                    {
                        cdinfo.Inputer = this.Page.Request.Form["txt_" + j + "_Inputer"].ToString();
                    }
                    if (cdinfo.Inputer == "")
                    {
                        cdinfo.Inputer = UserInfo.UserName;
                    }
                    if (flist.IndexOf("txt_" + j + "_ProWeek") > -1)
                    {
                        cdinfo.ProWeek = DataConverter.CLng(this.Page.Request.Form["txt_" + j + "_ProWeek"].ToString());
                    }
                    if (flist.IndexOf("txt_" + j + "_Pronum") > -1)
                    {
                        cdinfo.Pronum = DataConverter.CLng(this.Page.Request.Form["txt_" + j + "_Pronum"].ToString());
                    }
                    if (flist.IndexOf("txt_" + j + "_BidType") > -1)
                    {
                        cdinfo.BidType = DataConverter.CLng(this.Page.Request.Form["txt_" + j + "_BidType"].ToString());
                    }
                    if (flist.IndexOf("txt_" + j + "_IsBid") > -1)
                    {
                        cdinfo.IsBid = DataConverter.CLng(this.Page.Request.Form["txt_" + j + "_IsBid"].ToString());
                    }
                    if (flist.IndexOf("txt_" + j + "_BidMoney") > -1)
                    {
                        cdinfo.BidMoney = DataConverter.CDouble(this.Page.Request.Form["txt_" + j + "_BidMoney"].ToString());
                    }
                    if (flist.IndexOf("txt_" + j + "_TagKey") > -1)
                    {
                        tags = this.Page.Request.Form["txt_" + j + "_TagKey"].ToString();
                        cdinfo.TagKey = tags;
                    }
                    if (flist.IndexOf("txt_" + j + "_Titlecolor") > -1)
                    {
                        cdinfo.Titlecolor = this.Page.Request.Form["txt_" + j + "_Titlecolor"].ToString();
                    }
                    if (flist.IndexOf("txt_" + j + "_Subtitle") > -1)
                    {
                        cdinfo.Subtitle = this.Page.Request.Form["txt_" + j + "_Subtitle"].ToString();
                    }
                    if (flist.IndexOf("txt_" + j + "_OrederClass") > -1)
                    {
                        cdinfo.OrederClass = DataConverter.CLng(this.Page.Request.Form["txt_" + j + "_OrederClass"].ToString());
                    }
                    // Returns the new content ID, which the keyword and log steps below use.
                    int ContentID = bcontent.AddContent(mtable, cdinfo);
                    //添加关键字
                    B_KeyWord kll = new B_KeyWord();
                    if (!string.IsNullOrEmpty(tags))
                    {
                        // Each non-empty tag either updates an existing keyword, adding 1 to
                        // QuoteTimes and appending the content ID to ArrGeneralID ("4" becomes
                        // "4,17" for ID 17), or creates a new keyword with QuoteTimes 1, priority
                        // 10 and this ID.
                        foreach (string item in tags.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (kll.IsExist(item))
                            {
                                M_KeyWord key = kll.GetKeyByName(item);
                                key.QuoteTimes += 1; key.LastUseTime = DateTime.Now;
                                if (String.IsNullOrEmpty(key.ArrGeneralID))
                                {
                                    key.ArrGeneralID = ContentID.ToString();
                                }
                                else
                                {
                                    key.ArrGeneralID += "," + ContentID.ToString();
                                }
                                kll.Update(key);
                            }
                            else
                            {
                                M_KeyWord key = new M_KeyWord();
                                key.KeyWordID = 0; key.KeywordText = item; key.KeywordType = 1;
                                key.LastUseTime = DateTime.Now; key.Hits = 0;
                                key.Priority = 10; key.QuoteTimes = 1; key.ArrGeneralID = ContentID.ToString();
                                kll.Add(key);
                            }
                        }
                    }
                    M_LogInfo log = new M_LogInfo();
                    log.Title = UserInfo.UserName + " 添加" + bmodel.GetModelById(ModelID).ModelName + "[ItemID:" + ContentID + "]";
                    log.ScriptName = Request.Url.ToString();
                    log.Message = "添加" + bmodel.GetModelById(ModelID).ModelName + "<br />内容标题：" + this.Page.Request.Form["txt_" + j + "_Title"].ToString();
                    log.Category = EvreTix.ZLEnum.LogCategory.Manger;
                    log.UserName = UserInfo.UserName;
                    log.UserIP = Request.UserHostAddress;
                    log.Timestamp = DateTime.Now;
                    B_Log.Add(log);

                    // Experience is granted only when InfoRule is positive and AddExp reports
                    // success, and only then is a history entry written with this row's title.
                    if ((SiteConfig.UserConfig.InfoRule > 0) && (buser.AddExp(UserInfo.UserID, SiteConfig.UserConfig.InfoRule)))
                    {
                        M_UserExpHis uehinfo = new M_UserExpHis();
                        uehinfo.UserID = UserInfo.UserID;
                        uehinfo.Operator = UserInfo.UserID;
                        uehinfo.detail = this.Page.Request.Form["txt_" + j + "_Title"].ToString();
                        uehinfo.score = SiteConfig.UserConfig.InfoRule;
                        uehinfo.OperatorIP = Request.UserHostAddress;
                        B_History.AddExpHis(uehinfo);
                    }
                    // Charges come from the node in HiddenField3: sum and its AddPoint are taken
                    // from UserPoint and AddMoney from Purse, so sum 5 with AddPoint 2 lowers
                    // UserPoint by 7; this repeats for every saved row.
                    int ChangeNodeID = DataConverter.CLng(HiddenField3.Value.ToString());
                    M_Node nodeinfo = bnode.GetNodeXML(ChangeNodeID);

                    int addpoint = DataConverter.CLng(nodeinfo.AddPoint);
                    double addmoney = DataConverter.CLng(nodeinfo.AddMoney);
                    UserInfo.UserPoint -= sum;
                    UserInfo.UserPoint -= addpoint;
                    UserInfo.Purse -= addmoney;
                    buser.UpDateUser(UserInfo);

                    //扣点数后，需重加载配置
                    SiteConfig sconfig = new SiteConfig();
                    SiteConfigInfo config = SiteConfig.ConfigInfo();
                    config.SiteOption.MastMoney += sum;
                    sconfig.Update(config);
                }
                catch (Exception ex)
                {
                    // An exception in any step stops the remaining rows and the redirect; rows
                    // saved before it remain.
                    throw ex;
                }
            }
        }
        // Reached only when no row returned early, and it sends the user to the content list of
        // the node.
        Response.Redirect("MyContent.aspx?NodeID=" + DataConverter.CLng(HiddenField3.Value.ToString()));
    }
}
