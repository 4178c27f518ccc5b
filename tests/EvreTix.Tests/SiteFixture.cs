/*
 * Runs the site once for every test class in the "site" collection and gives them database and
 * browser helpers. The constructor walks up from the test binaries to the folder holding start.sh,
 * then starts it under bash. PORT, FCGI_PORT and EVRETIX_DATA point at two loopback ports and a
 * new temp data folder. It returns once the login page answers. Query opens a new SQLite
 * connection to EvreTix.db in that folder on every call, and the other helpers build on Query.
 * Dispose stops the process and deletes the data folder, so data is kept only for the fixture's
 * lifetime.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

namespace EvreTix.Tests
{
    /// <summary>
    /// Starts the site with the README's start command on free loopback ports and a fresh data folder, and stops it afterwards.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        private readonly Process process;
        private readonly string dataDir;
        /// <summary>
        /// A counter for member names. It only goes up, so names are not reused within one fixture.
        /// </summary>
        private int nextUser;
        public readonly string BaseUrl;
        public readonly string SiteDir;

        public SiteFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Loops until an ancestor folder holds start.sh. SiteDir is that folder's site
            // subfolder.
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root);
            }
            SiteDir = Path.Combine(root, "site");
            // The Guid in the folder name keeps each run's data apart.
            dataDir = Path.Combine(Path.GetTempPath(), "evretix-test-" + Guid.NewGuid().ToString("N"));
            int port = FreePort();
            BaseUrl = "http://127.0.0.1:" + port;
            ProcessStartInfo start = new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = root, UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = port.ToString();
            start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
            start.EnvironmentVariables["EVRETIX_DATA"] = dataDir;
            process = Process.Start(start);
            // Polls the login page every 500 ms. The filter rethrows once i reaches 600, about
            // five minutes, or once the process has exited, so the constructor then fails instead
            // of waiting forever.
            for (int i = 0; ; i++)
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadString(BaseUrl + "/User/Login.aspx");
                    }
                    return;
                }
                catch (WebException) when (i < 600 && !process.HasExited)
                {
                    Thread.Sleep(500);
                }
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped before
            // the port is handed to the site.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public DataTable Query(string sql, params object[] values)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(dataDir, "EvreTix.db")))
            {
                conn.Open();
                SqliteCommand cmd = new SqliteCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
                }
                DataTable dt = new DataTable();
                dt.Load(cmd.ExecuteReader());
                return dt;
            }
        }

        public object Scalar(string sql, params object[] values)
        {
            DataTable dt = Query(sql, values);
            // Returns null when there are no rows. Otherwise it returns the first column of the
            // first row, and SQLite integers come back as long, so tests compare with 0L.
            return dt.Rows.Count > 0 ? dt.Rows[0][0] : null;
        }

        /// <summary>
        /// An item of the article model, put in as input; returns its GeneralID.
        /// </summary>
        public int AddItem(int nodeId, string title, string inputer, int status = 0)
        {
            // The trailing last_insert_rowid() returns the new GeneralID, narrowed to int.
            return Convert.ToInt32(Scalar("INSERT INTO ZL_CommonModel (NodeID, ModelID, TableName, Title, Inputer, Status, CreateTime)"
                + " VALUES (@p0, 1, 'ZL_C_Article', @p1, @p2, @p3, datetime('now', 'localtime')); SELECT last_insert_rowid()", nodeId, title, inputer, status));
        }

        /// <summary>
        /// A bid on an item, made daysAgo days ago; returns its CommentID.
        /// </summary>
        public int AddBid(int generalId, int userId, string title, bool support, int daysAgo = 0, string files = "")
        {
            // @p4 becomes a datetime modifier such as "-3 days" for daysAgo 3, which moves
            // CommentTime back by that many days.
            return Convert.ToInt32(Scalar("INSERT INTO ZL_Comment (GeneralID, UserID, Title, Contents, PK, CommentTime, Files)"
                + " VALUES (@p0, @p1, @p2, '出价', @p3, datetime('now', 'localtime', @p4), @p5); SELECT last_insert_rowid()",
                generalId, userId, title, support ? 1 : 0, "-" + daysAgo + " days", files));
        }

        public string SettingsFile
        {
            get { return Path.Combine(dataDir, "SiteConfig.config"); }
        }

        /// <summary>
        /// A new member of the group (password "pw"), signed in through the sign-in page.
        /// </summary>
        public Browser NewMember(int groupId = 1, double points = 100, double purse = 100)
        {
            // Interlocked keeps names unique even if two calls overlap.
            string name = "user" + Interlocked.Increment(ref nextUser);
            // The stored password is the uppercase hex MD5 of "pw", without dashes.
            string pwd = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("pw"))).Replace("-", "");
            Query("INSERT INTO ZL_User (UserName, UserPwd, GroupID, UserPoint, Purse) VALUES (@p0, @p1, @p2, @p3, @p4)", name, pwd, groupId, points, purse);
            Browser browser = new Browser(BaseUrl);
            // Signs in through the login page before the name and id are set on the browser.
            browser.Login(name, "pw");
            browser.UserName = name;
            browser.UserID = Convert.ToInt32(Scalar("SELECT UserID FROM ZL_User WHERE UserName=@p0", name));
            return browser;
        }

        /// <summary>
        /// A new member group with its own rights on every node, and a member of it.
        /// </summary>
        public Browser NewGroupMember(int companyGroup, bool view, bool delete)
        {
            int groupId = Convert.ToInt32(Scalar("INSERT INTO ZL_Group (GroupName, CompanyGroup, CCountPerDay) VALUES ('测试组', @p0, 10); SELECT last_insert_rowid()", companyGroup));
            // Gives the group one permission row per node plus one for NodeID 0, all with the same
            // view and delete flags.
            Query("INSERT INTO ZL_Permission (NodeID, GroupID, View, [Delete]) SELECT NodeID, @p0, @p1, @p2 FROM ZL_Node UNION SELECT 0, @p0, @p1, @p2",
                groupId, view ? 1 : 0, delete ? 1 : 0);
            // Appends the group id after "<input>1" in node Purview strings. For group 7,
            // "<input>1" becomes "<input>1,7".
            Query("UPDATE ZL_Node SET Purview=replace(Purview, '<input>1', '<input>1,' || @p0) WHERE Purview LIKE '%<input>1%'", groupId);
            return NewMember(groupId);
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // Sends SIGTERM and then waits up to 20 seconds for the site to exit.
                Process.Start("kill", "-TERM " + process.Id).WaitForExit();
                process.WaitForExit(20000);
            }
            Directory.Delete(dataDir, true);
        }
    }

    /// <summary>
    /// Each class tagged with Collection("site") shares this one fixture, so all of them use the
    /// same site and database.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
