/*
 * Admin page base whose constructor reads the admin login cookie through Fast.GetLoginUser into a
 * private field.
 */
using Web.Lib;

namespace Web.AdminManager
{
    public class PageBase : System.Web.UI.Page
    {
        private string LoginUser;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PageBase()
        {
            LoginUser = Fast.GetLoginUser(Lib.CookiesType.Admin_User.ToString(), "");
        }
    }
}
