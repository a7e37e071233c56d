/*
 * Bundles port, credential and database values as settable properties. Unset strings are null and
 * Port is 0, so callers must fill each field they rely on.
 */
namespace CommonLib.Model
{
    public class MySQLManage
    {
        public int Port { get; set; }
        public string ManageUser { get; set; }
        public string ManagePwd { get; set; }
        public string DBName { get; set; }
        public string SQLUser { get; set; }
        public string SQLPwd { get; set; }
        public int db_Used { get; set; }
        public string DBPath { get; set; }
    }
}
