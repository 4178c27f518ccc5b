/*
 * Handles member login and member records. Login checks an MD5 hash of the password against
 * ZL_User and writes the Forms authentication cookie. On each call, GetLogin reads the name from
 * that ticket and loads the matching member row, and CheckIsLogin redirects when that gives no
 * member. The other methods update or look up ZL_User rows.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Security;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会员。登录状态是 Forms 身份验证票据中的用户名
    /// </summary>
    public class B_User
    {
        public const string LoginUrl = "~/User/Login.aspx";

        /// <summary>
        /// 未登录（或票据中的会员已不存在）时转到登录页
        /// </summary>
        public void CheckIsLogin()
        {
            // A ticket whose user no longer exists also loads an empty model, so that case is
            // treated as logged out too.
            if (GetLogin().UserID == 0)
            {
                // Redirect called with only a URL ends the current response.
                HttpContext.Current.Response.Redirect(LoginUrl);
            }
        }

        /// <summary>
        /// 当前登录的会员，未登录时为空模型
        /// </summary>
        public M_UserInfo GetLogin()
        {
            HttpContext context = HttpContext.Current;
            // An anonymous or unauthenticated request gets an empty model without any database
            // read.
            if (context.User == null || !context.User.Identity.IsAuthenticated)
            {
                return new M_UserInfo();
            }
            return SqlHelper.GetModel<M_UserInfo>("SELECT * FROM ZL_User WHERE UserName=@p0", context.User.Identity.Name);
        }

        /// <summary>
        /// 用户名和密码正确时写入登录票据
        /// </summary>
        public bool Login(string userName, string password)
        {
            // A null password is hashed as an empty string.
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password ?? ""));
            // BitConverter gives uppercase text like "AB-CD-..."; removing the dashes leaves 32
            // uppercase hex digits, the exact form UserPwd must hold.
            string pwd = BitConverter.ToString(hash).Replace("-", "");
            object found = SqlHelper.ExecuteScalar("SELECT UserID FROM ZL_User WHERE UserName=@p0 AND UserPwd=@p1", userName, pwd);
            if (found == null)
            {
                return false;
            }
            // false makes the ticket a session cookie, which is dropped when the browser closes.
            FormsAuthentication.SetAuthCookie(userName, false);
            return true;
        }

        public void UpDateUser(M_UserInfo info)
        {
            // Only these four columns change; the rest of the row is left as it is.
            SqlHelper.ExecuteNonQuery("UPDATE ZL_User SET GroupID=@p0, Status=@p1, UserPoint=@p2, Purse=@p3 WHERE UserID=@p4",
                info.GroupID, info.Status, info.UserPoint, info.Purse, info.UserID);
        }

        public bool AddExp(int userId, int score)
        {
            // The increment happens in SQL, so concurrent calls each add their score; a negative
            // score lowers it, and false means no such user exists.
            return SqlHelper.ExecuteNonQuery("UPDATE ZL_User SET UserExp=UserExp+@p0 WHERE UserID=@p1", score, userId) > 0;
        }

        public M_UserInfo SeachByID(int userId)
        {
            return SqlHelper.GetModel<M_UserInfo>("SELECT * FROM ZL_User WHERE UserID=@p0", userId);
        }

        public DataTable GetUserName(string userName)
        {
            // Returns an empty table when the name is unknown.
            return SqlHelper.ExecuteTable("SELECT UserID AS userId, UserName FROM ZL_User WHERE UserName=@p0", userName);
        }
    }
}
