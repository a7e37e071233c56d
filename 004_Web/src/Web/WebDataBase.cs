using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Data.Common;
using CommonLib;

namespace Web
{
}
