/*
 * Loads and saves site settings as XML through one shared XmlSerializer. A read uses
 * SiteConfig.config in the data directory when that file exists, and otherwise the default file in
 * App_Data. A write always goes to the data directory, so after the first Update the default file
 * is no longer read. A static lock makes a read in this process wait for a write that is in
 * progress. The static properties reload and deserialize the whole file on every access.
 */
using System.IO;
using System.Xml.Serialization;
using EvreTix.Common;

namespace EvreTix.Components
{
    /// <summary>
    /// 站点设置，保存在数据目录的 SiteConfig.config；没有时读站点 App_Data 下的默认设置 SiteConfig.default.config
    /// </summary>
    public class SiteConfig
    {
        private static readonly object FileLock = new object();
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SiteConfigInfo));

        public static SiteInfo SiteInfo
        {
            get { return ConfigInfo().SiteInfo; }
        }

        public static UserConfig UserConfig
        {
            get { return ConfigInfo().UserConfig; }
        }

        public static SiteConfigInfo ConfigInfo()
        {
            string file = Path.Combine(SqlHelper.DataDir, "SiteConfig.config");
            if (!File.Exists(file))
            {
                file = Path.Combine(SqlHelper.AppDataDir, "SiteConfig.default.config");
            }
            lock (FileLock)
            {
                using (FileStream fs = File.OpenRead(file))
                {
                    return (SiteConfigInfo)Serializer.Deserialize(fs);
                }
            }
        }

        public void Update(SiteConfigInfo info)
        {
            // The directory is created first because File.Create fails when its folder is missing.
            Directory.CreateDirectory(SqlHelper.DataDir);
            lock (FileLock)
            {
                // File.Create truncates an existing file, so the serialized SiteConfigInfo
                // replaces the whole previous content.
                using (FileStream fs = File.Create(Path.Combine(SqlHelper.DataDir, "SiteConfig.config")))
                {
                    Serializer.Serialize(fs, info);
                }
            }
        }
    }

    /// <summary>
    /// XmlSerializer builds the object before it reads the elements, so a section missing from the
    /// file keeps these initializers and is never null.
    /// </summary>
    public class SiteConfigInfo
    {
        public SiteInfo SiteInfo = new SiteInfo();
        public UserConfig UserConfig = new UserConfig();
        public SiteOption SiteOption = new SiteOption();
    }

    public class SiteInfo
    {
        public string SiteName = "";
        public string SiteUrl = "";
    }

    public class UserConfig
    {
        /// <summary>
        /// 发布一条信息所得的经验值
        /// </summary>
        public int InfoRule;
    }

    public class SiteOption
    {
        /// <summary>
        /// 会员发布信息时付给站点（管理员）的资金
        /// </summary>
        public double MastMoney;
    }
}
