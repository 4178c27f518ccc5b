/*
 * Lets a logged-in member add a new content item to a node under a chosen model. On the first
 * request, Page_Load checks the daily posting quota and reads ModelID and NodeID from the query
 * string. It sends product models (ModelType 2 and 5) to other pages, renders the model's input
 * fields, and stores both IDs in hidden fields so postbacks can recover them. On every request,
 * GetNodePreate checks the user against the Purview input groups of the node and each of its
 * ancestors. EBtnSubmit_Click gathers the posted "txt_" values into a name/type/value table, saves
 * the content as a submission, updates keyword records, writes a log entry, charges the user, and
 * redirects to MyContent.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.BLL.Message;
using EvreTix.Components;
using EvreTix.Model;
using System.Xml;

namespace EvreTix.WebSite.User.Content
{
    public class AddContentpage : System.Web.UI.Page
    {
        protected Label Label1;
        protected Label Label2;
        protected TextBox txtTitle;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox TxtTagKey;
        protected Literal ModelHtml;
        protected HiddenField HdnNode;
        protected HiddenField HdnModel;
        protected TextBox FilePicPath;
        protected Button EBtnSubmit;
        protected HtmlForm form1;

        protected B_Node bnode = new B_Node();
        protected B_Model bmode = new B_Model();
        protected B_ContentField bshow = new B_ContentField();
        protected B_ModelField bfield = new B_ModelField();
        protected B_Content bll = new B_Content();
        protected B_SpecInfo bspec = new B_SpecInfo();
        B_User buser = new B_User();
        B_Permission pll = new B_Permission();
        B_Group bg = new B_Group();
        protected B_Sensitivity sll = new B_Sensitivity();
        protected B_UserShopClass cll = new B_UserShopClass();
        /// <summary>
        /// NodeID and ModelID are filled on each request, from the query string on first load or
        /// from HdnNode and HdnModel on postback, because a Page instance is rebuilt for every
        /// request.
        /// </summary>
        protected int NodeID;
        protected int ModelID;
        protected B_User ull = new B_User();
        protected B_UserPromotions ups = new B_UserPromotions();
        //会员信息
        public M_UserInfo UserInfo;
        /// <summary>
        /// Accumulator for GetParentTree, which prepends one node ID per recursive call. Because it
        /// is a field, its text persists across calls on the same page instance.
        /// </summary>
        public string returnnodelist = "";
        /// <summary>
        /// Written by GetNo when it reaches a node with no parent, then returned by GetFriestNode.
        /// </summary>
        protected int FNodeID;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                DataSecurity.StartProcessRequest();//开始检查非法字符
                buser.CheckIsLogin();
                UserInfo = buser.GetLogin();
                DataTable mydt = cll.SelectByUserName(ull.GetLogin().UserName, UserInfo.GroupID);

                // When the group's daily check fails, the message quotes the group's CCountPerDay
                // limit.
                if (!bg.CheckNum(UserInfo.UserID))
                {
                    function.WriteErrMsg("您所在的用户组限制了您每天最多只能发布" + bg.GetByID(UserInfo.GroupID).CCountPerDay + "条信息！");
                }
                if (string.IsNullOrEmpty(Request.QueryString["ModelID"]))
                {
                    function.WriteErrMsg("没有指定要添加内容的模型ID!");
                }
                else
                {
                    ModelID = DataConverter.CLng(Request.QueryString["ModelID"]);
                }
                if (string.IsNullOrEmpty(Request.QueryString["NodeID"]))
                {
                    function.WriteErrMsg("没有指定要添加内容的栏目节点ID!");
                }
                else
                {
                    NodeID = DataConverter.CLng(Request.QueryString["NodeID"]);
                }

                // Product-type models are handled elsewhere: ModelType 2 goes to addproduct.aspx
                // and ModelType 5 goes to the shop page, both carrying the same ModelID and
                // NodeID.
                if (bmode.GetModelById(ModelID).ModelType == 2)
                {
                    Response.Redirect("addproduct.aspx?ModelID=" + ModelID + "&NodeID=" + NodeID);
                }
                if (bmode.GetModelById(ModelID).ModelType == 5)
                {
                    Response.Redirect("../UserShop/ProductAdd.aspx?ModelID=" + ModelID + "&NodeID=" + NodeID);
                }
                //标题,节点
                Label1.Text = "向" + bnode.GetNodeXML(NodeID).NodeName +"节点添加" + bmode.GetModelById(ModelID).ModelName;
                Label2.Text = bnode.GetNodeXML(NodeID).NodeName;
                //模型
                HdnModel.Value = ModelID.ToString();
                HdnNode.Value = NodeID.ToString();
                // The header row fixes the column widths, 100px for labels and 80% for inputs,
                // around the rows produced by GetInputHtmlUser.
                string headstring = "<table width=\"100%\"><tr><td width=\"100px\"></td><td width = \"80%\"></td></tr>";
                string footstring = "</table>";
                ModelHtml.Text = headstring + bfield.GetInputHtmlUser(ModelID, NodeID) + footstring;
            }
            else
            {
                // On postback the user is reloaded because GetMethod needs Status and GroupID, and
                // NodeID comes from HdnNode instead of the query string.
                UserInfo = buser.GetLogin();
                NodeID = DataConverter.CLng(HdnNode.Value);
            }
            // Runs on both first load and postback, so node permissions are checked again before
            // the submit handler runs.
            GetNodePreate(NodeID);
        }

        /// <summary>
        /// 验证根栏目（顶级栏目）的添加内容的权限
        /// </summary>
        /// <param name="prentid"></param>
        private void GetNodePreate(int prentid)
        {
            // Checks this node, then recurses to its parent until ParentID is not positive, so
            // every ancestor's rule must pass. For example, node 29 with parent 15, whose parent
            // is 2, whose parent is 0, checks 29, then 15, then 2.
            M_Node nodeinfo = bnode.GetNodeXML(prentid);
            GetMethod(nodeinfo);
            if (nodeinfo.ParentID > 0)
            {
                GetNodePreate(nodeinfo.ParentID);
            }
        }
        //验证下级栏目的添加内容的权限
        private void GetMethod(M_Node nodeinfo)
        {
            
            // A node with an empty Purview places no restriction on posting.
            if (nodeinfo.Purview != null && nodeinfo.Purview != "")
            {
                string detail = nodeinfo.Purview;
                // Purview is stored as a fragment with several top-level elements, so it is
                // wrapped in one root element before LoadXml can parse it.
                detail = "<Purview>" + detail + "</Purview>";
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(detail);
                // The input element must be present, because SelectSingleNode returns null for a
                // missing element and reading InnerText would then throw. Its text is a
                // comma-separated list of group IDs.
                string Input = xml.SelectSingleNode("//input").InnerText;
                if (Input != null && Input != "")
                {
                    // Surrounding commas make IndexOf match whole IDs only. For Input "3,12",
                    // group 1 searches ",1," in ",3,12," and fails, whereas a bare "1" would match
                    // inside "12".
                    string allowGroup = "," + Input + ",";
                    // A user with Status 0 passes if their group ID or -1 is in the list. Users
                    // with any other Status pass only if -2 is in the list.
                    switch (UserInfo.Status)
                    {
                        case 0:
                            if ((allowGroup.IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1) && (allowGroup.IndexOf(",-1,") == -1))
                            {
                                function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                            }
                            break;
                        default:
                            if (allowGroup.IndexOf(",-2,") == -1)
                            {
                                function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                            }
                            break;
                    }

                }
                else
                {
                    // A Purview with an empty input list denies posting to everyone.
                    function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                }
                
            }
        }
        /// <summary>
        /// 验证该栏目查看内容的权限（而不是验证发布的权限）
        /// </summary>
        /// <param name="nodeinfo"></param>
        private void GetMethodShow(M_Node nodeinfo)
        {
            if (nodeinfo.Purview != null && nodeinfo.Purview != "")
            {
                string detail = nodeinfo.Purview;
                detail = "<Purview>" + detail + "</Purview>";
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(detail);
                // All five elements must exist for the same reason as in GetMethod. A View of
                // "allUser" skips the check, "moreUser" and "onlyUser" apply the same group test
                // as GetMethod, and any other View value passes.
                string View = xml.SelectSingleNode("//View").InnerText;
                string ViewGroup = xml.SelectSingleNode("//ViewGroup").InnerText;
                string ViewSunGroup = xml.SelectSingleNode("//ViewSunGroup").InnerText;
                string Input = xml.SelectSingleNode("//input").InnerText;
                string Forum = xml.SelectSingleNode("//forum").InnerText;
                switch (View)
                {
                    case "allUser":
                        break;
                    case "moreUser":
                        if (Input != null && Input != "")
                        {
                            string allowGroup = "," + Input + ",";
                            switch (UserInfo.Status)
                            {
                                case 0:
                                    if ((allowGroup.IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1) && (allowGroup.IndexOf(",-1,") == -1))
                                    {
                                        function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                                    }
                                    break;
                                default:
                                    if (allowGroup.IndexOf(",-2,") == -1)
                                    {
                                        function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                                    }
                                    break;

                            }

                        }
                        else
                        {
                            function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                        }
                        break;
                    case "onlyUser":
                        if (Input != null && Input != "")
                        {
                            string allowGroup = "," + Input + ",";
                            switch (UserInfo.Status)
                            {
                                case 0:
                                    if ((allowGroup.IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1) && (allowGroup.IndexOf(",-1,") == -1))
                                    {
                                        function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                                    }
                                    break;
                                default:
                                    if (allowGroup.IndexOf(",-2,") == -1)
                                    {
                                        function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                                    }
                                    break;

                            }

                        }
                        else
                        {
                            function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                        }
                        break;
                }
            }
        }
        protected void EBtnSubmit_Click(object sender, EventArgs e)
        {
            if (Page.IsValid)
            {
                DataSecurity.StartProcessRequest();//开始检查非法字符
                // IDs come from the hidden fields set on first load, not from the query string.
                ModelID = DataConverter.CLng(HdnModel.Value);
                NodeID = DataConverter.CLng(HdnNode.Value);

                // Each model field row maps to the posted form key "txt_" plus its FieldName.
                DataTable dt = bfield.GetModelFieldList(ModelID).Tables[0];
                UserInfo = buser.GetLogin();

                DataTable fieldtable = new DataTable();
                fieldtable.Columns.Add(new DataColumn("FieldName", typeof(string)));
                fieldtable.Columns.Add(new DataColumn("FieldType", typeof(string)));
                fieldtable.Columns.Add(new DataColumn("FieldValue", typeof(string)));
                double MoneyCount = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // Fields flagged IsNotNull must have a non-empty posted value.
                    if (DataConverter.CBool(dr["IsNotNull"].ToString()) && string.IsNullOrEmpty(Page.Request.Form["txt_" + dr["FieldName"].ToString()]))
                    {
                        function.WriteErrMsg(dr["FieldAlias"].ToString() + "不能为空!");
                    }
                    if (dr["FieldType"].ToString() == "FileType")
                    {
                        // Content holds comma-separated key=value settings. For FileType, entry 0
                        // is an on/off flag and entry 1 names a companion field. For example,
                        // "x=true,y=Size" adds a row named Size of type FileSize holding the
                        // posted txt_Size.
                        string[] attribute = dr["Content"].ToString().Split(',');
                        bool ifpagedata = DataConverter.CBool(attribute[0].Split('=')[1]);
                        string pagedataname = attribute[1].Split('=')[1];
                        if (ifpagedata == true && pagedataname != "")
                        {
                            DataRow fieldrow = fieldtable.NewRow();
                            fieldrow[0] = pagedataname;
                            fieldrow[1] = "FileSize";
                            fieldrow[2] = Page.Request.Form["txt_" + pagedataname];
                            fieldtable.Rows.Add(fieldrow);
                        }
                    }
                    if (dr["FieldType"].ToString() == "MoneyType2")
                    {
                        string[] attribute = dr["Content"].ToString().Split(',');
                        // The value of the eighth setting (index 7) marks a paid field when it is
                        // "1". Posted amounts of paid fields are summed, so two paid fields posted
                        // as 5 and 2.5 give a MoneyCount of 7.5.
                        string IsPay = attribute[7].Split('=')[1];
                        if (IsPay == "1")
                        {
                            MoneyCount = MoneyCount + DataConverter.CDouble(Page.Request.Form["txt_" + dr["FieldName"].ToString()]);
                        }
                    }
                    if (dr["FieldType"].ToString() == "MultiPicType")
                    {
                        string[] attribute = dr["Content"].ToString().Split(',');
                        bool ifpagedata = DataConverter.CBool(attribute[0].Split('=')[1]);
                        string pagedataname = attribute[1].Split('=')[1];
                        // When the companion thumbnail field is enabled, it must be filled, and it
                        // is added as a ThumbField row.
                        if (ifpagedata == true && pagedataname != "")
                        {
                            if (string.IsNullOrEmpty(Page.Request.Form["txt_" + pagedataname]))
                            {
                                function.WriteErrMsg(dr["FieldAlias"].ToString() + "的缩略图不能为空!");
                            }
                            DataRow fieldrow = fieldtable.NewRow();
                            fieldrow[0] = pagedataname;
                            fieldrow[1] = "ThumbField";
                            fieldrow[2] = Page.Request.Form["txt_" + pagedataname];
                            fieldtable.Rows.Add(fieldrow);
                        }
                    }
                    
                    // Every model field gets its own row after any companion row, whatever its
                    // type.
                    DataRow row = fieldtable.NewRow();
                    row[0] = dr["FieldName"].ToString();
                    string FieldType = dr["FieldType"].ToString();
                    row[1] = FieldType;
                    string value = Page.Request.Form["txt_" + dr["FieldName"].ToString()];
                    //敏感关键字过滤
                    if (FieldType == "TextType" || FieldType == "MultipleTextType" || FieldType == "MultipleHtmlType")
                    {
                        value = sll.ProcessSen(value);
                    }
                    row[2] = value;
                    fieldtable.Rows.Add(row);
                }

                M_CommonData ConidInfo = new M_CommonData();
                ConidInfo.NodeID = NodeID;
                ConidInfo.ModelID = ModelID;
                //内容数据表表名
                ConidInfo.TableName = bmode.GetModelById(ModelID).TableName;
                //标题
                ConidInfo.Title = BaseClass.CheckInjection(txtTitle.Text);
                //录入者
                ConidInfo.Inputer = UserInfo.UserName;
                //推荐等级,采用了新的审核流程，因此默认不推荐
                ConidInfo.EliteLevel = 0;
                //审核,投稿内容需要审核
                ConidInfo.Status = 0; //1已审核，0为投稿,2,退稿,-1.草稿
                //模板
                ConidInfo.Template = "";
                //专题ID
                ConidInfo.InfoID = "";
                //相关专题ID
                ConidInfo.SpecialID = "";
                //pdf链接
                ConidInfo.PdfLink = "";
                //顶级栏目ID
                ConidInfo.FirstNodeID = GetFriestNode(NodeID);
                //所有父栏目集合转成",2,15,29,"格式
                ConidInfo.ParentTree = GetParentTree(NodeID);
                // IsBid becomes 1 only when BidType is positive. BidType is not assigned in this
                // method.
                ConidInfo.IsBid = ConidInfo.BidType > 0 ? 1 : 0;
                //是否是默认样式
                ConidInfo.DefaultSkins = 0;
                string KeyWordStr = TxtTagKey.Text.Trim();
                ConidInfo.TagKey = KeyWordStr;
                ConidInfo.TopImg = "";
                //判断用户的资金是否足够，只有这里判断了，并没有在用户组处判断
                if (MoneyCount > UserInfo.UserPoint)
                {
                    function.WriteErrMsg("您的点卡不够发布此内容！请充值后再发布！");
                }

                //写人内容表，并且关键字相关的操作
                int CommonID = bll.AddContent(fieldtable, ConidInfo);
                ///**Start 这段处理关键字和关键所在表 */
                B_KeyWord bkey = new B_KeyWord();
                if (!string.IsNullOrEmpty(KeyWordStr))
                {
                    // Empty entries are dropped, so "a,,b" yields the keywords a and b.
                    string[] keystr = KeyWordStr.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < keystr.Length; i++)
                    {
                        // For an existing keyword, QuoteTimes is incremented and the new content
                        // ID is appended to ArrGeneralID. For example, "4,9" with CommonID 12
                        // becomes "4,9,12".
                        if (bkey.IsExist(keystr[i]) == true)
                        {
                            //关键字存在
                            //同事修改关键字表的引用次数，将原次数加1，并且ArrGeneralID中加上当前插入的CommonID
                            M_KeyWord djkeywordinfo = bkey.GetKeyByName(keystr[i]);
                            djkeywordinfo.QuoteTimes += 1;
                            djkeywordinfo.LastUseTime = DateTime.Now;
                            if (string.IsNullOrEmpty(djkeywordinfo.ArrGeneralID))
                            {
                                djkeywordinfo.ArrGeneralID = CommonID.ToString() + "";
                            }
                            else
                            {
                                djkeywordinfo.ArrGeneralID = djkeywordinfo.ArrGeneralID + "," + CommonID.ToString() + "";
                            }
                            bkey.Update(djkeywordinfo);

                        }
                        else
                        {
                            //关键字不存在,新加关键字表
                            M_KeyWord keywordinfo = new M_KeyWord();
                            // A new keyword starts with type 1, priority 10, no hits, one quote,
                            // and only this content's ID.
                            keywordinfo.KeyWordID = 0;
                            keywordinfo.KeywordText = keystr[i];
                            keywordinfo.KeywordType = 1;
                            keywordinfo.LastUseTime = DateTime.Now;
                            keywordinfo.Hits = 0;
                            keywordinfo.Priority = 10;
                            keywordinfo.QuoteTimes = 1;
                            keywordinfo.ArrGeneralID = CommonID.ToString();
                            //将关键字加入到关键字表
                            bkey.Add(keywordinfo);
                        }
                    }
                }
                /**End */

                ///**Start添加到日志表*/
                M_LogInfo logInfo = new M_LogInfo();
                // The log entry records the model name, the new content ID, the request URL and
                // the client IP.
                logInfo.Title = UserInfo.UserName + " 添加" + bmode.GetModelById(ModelID).ModelName + "[ItemID:" + CommonID + "]";
                logInfo.ScriptName = Request.Url.ToString();
                logInfo.Message = "添加" + bmode.GetModelById(ModelID).ModelName + "<br />内容标题：" + txtTitle.Text;
                logInfo.Category = ZLEnum.LogCategory.用户操作;
                logInfo.UserName = UserInfo.UserName;
                logInfo.UserIP = Request.UserHostAddress;
                logInfo.Timestamp = DateTime.Now;
                EvreTix.BLL.B_Log.Add(logInfo);
                ///**End添加到日志表*/

                ///**Start 扣除金额会员相关操作 */
                M_Node nodeinfo = bnode.GetNodeXML(NodeID);
                //查看添加内容有没有每人消费积分
                int temppoint = DataConverter.CLng(nodeinfo.AddPoint);
                //查看添加内容有没有每人消费金额
                double tempmoney = DataConverter.CLng(nodeinfo.AddMoney);
                // UserPoint loses both the paid-field total and the node's AddPoint, while Purse
                // loses the node's AddMoney. All three changes are saved together by UpDateUser.
                UserInfo.UserPoint = UserInfo.UserPoint - MoneyCount;
                UserInfo.UserPoint = UserInfo.UserPoint - temppoint;
                //扣除会员的账户余额
                UserInfo.Purse = UserInfo.Purse - tempmoney; 


                buser.UpDateUser(UserInfo);

                //给管理员对应加相应的费用，原则是该栏目设置扣除上账户资料的
                //前台发布信息时，在会员记录中直接扣除添加者资金，在系统设置中给管理员账户资金增加同等数额资金。
                SiteConfig sc = new SiteConfig();
                // The site's MastMoney grows by the paid-field total only.
                SiteConfigInfo scpoint = SiteConfig.ConfigInfo();
                scpoint.SiteOption.MastMoney = scpoint.SiteOption.MastMoney + MoneyCount;
                sc.Update(scpoint);

                ///**End 扣除金额相关操作 */
                Response.Redirect("MyContent.aspx?NodeID=" + NodeID);
            }
        }

        #region 取得顶级栏目ID方法，父栏目ID集合
        /// <summary>
        /// 取得顶级栏目ID方法，父栏目ID集合
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        public string GetParentTree(int NodeID)
        {
            // Each call prepends its node ID before recursing to the parent, so the finished
            // string runs from the top node down. Tracing 29, 15, 2 (parent 0) gives "29,", then
            // "15,29,", then "2,15,29,", and the padding then adds the leading comma to give
            // ",2,15,29,".
            M_Node CInfo = bnode.GetNodeXML(NodeID);
            returnnodelist = NodeID + "," + returnnodelist;
            // Recursion stops at a node with no positive ID or no parent.
            if (CInfo.NodeID > 0 && CInfo.ParentID > 0)
            {
                GetParentTree(CInfo.ParentID);
            }
            if (returnnodelist != "")
            {
                // The padding ensures the list both starts and ends with a comma, so a single ID
                // such as 7 becomes ",7,".
                if (BaseClass.Left(returnnodelist, 1) != ",")
                {
                    returnnodelist = "," + returnnodelist;
                }
                if (BaseClass.Right(returnnodelist, 1) != ",")
                {
                    returnnodelist = returnnodelist + ",";
                }
            }
            return returnnodelist;
        }
        #endregion

        #region 取得顶级栏目ID
        /// <summary>
        /// 取得顶级栏目ID
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        public int GetFriestNode(int NodeID)
        {
            // GetNo stores its result in FNodeID instead of returning it, so it must run before
            // FNodeID is read.
            GetNo(NodeID);
            return FNodeID;
        }
        /// <summary>
        /// 向上查找顶级栏目ID并保存到FNodeID
        /// </summary>
        /// <param name="NodeID">将要获取的栏目ID</param>
        public void GetNo(int NodeID)
        {

            // Climbs parent links until a node has no positive ParentID and records that node's
            // ID. For the chain 29, 15, 2 with parent 0, FNodeID becomes 2.
            M_Node FatherNode = bnode.GetNodeXML(NodeID);
            if (DataConverter.CLng(FatherNode.ParentID) > 0)
            {
                GetNo(FatherNode.ParentID);
            }
            else
            {
                FNodeID = FatherNode.NodeID;
            }
        }
        #endregion
        /// <summary>
        /// Joins the KeywordText of every keyword row with commas, for example "a,b" for two rows.
        /// An empty table yields "".
        /// </summary>
        public string getKey()
        {
            B_KeyWord bll = new B_KeyWord();
            DataTable dt = bll.GetKeyWordAll();
            string sstr = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    sstr = dt.Rows[i]["KeywordText"].ToString();
                }
                else
                {
                    sstr = sstr + "," + dt.Rows[i]["KeywordText"].ToString() + "";
                }
            }
            return sstr;
        }

    }
}
