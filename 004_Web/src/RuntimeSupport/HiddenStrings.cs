/*
 * Stand-ins for the obfuscator's hidden string tables and its start-up call, used by
 * Web/Lib/ClassHelper.cs, Web/API/Domain/q925cc.cs, Web/Common/ashx/Product.ashx.cs,
 * Model/DefaultExTemp.cs, Web/User/Reg.aspx.cs and Web/User/renew.aspx.cs (MsgN). The hidden
 * strings are not recovered: every lookup gives an empty string.
 */
internal static class eIeglGJyj4SnWacship
{
    public static string eAD6HP1aF4207(string key)
    {
        return "";
    }
}

internal static class DESEncrypt
{
    public static string Decrypt(string text)
    {
        return "";
    }

    public static class Base
    {
        public static string Decode(int index)
        {
            return "";
        }
    }
}

namespace eAbGoIsqK6cNixmxob
{
    internal static class eGKcI4pxkKbdWneHcm
    {
        public static void upHF4Lpz5ofS8()
        {
            RuntimeSupport.RuntimeInitializer.Initialize();
        }
    }
}

namespace Web.User
{
    /// <summary>
    /// The page strings Reg and renew name as MsgN, hidden like the tables above.
    /// </summary>
    internal static class HiddenMsg
    {
        public static readonly string Msg10 = "", Msg11 = "", Msg12 = "", Msg13 = "", Msg131 = "", Msg132 = "", Msg180 = "", Msg19 = "", Msg20 = "", Msg211 = "", Msg215 = "", Msg217 = "", Msg218 = "", Msg249 = "", Msg250 = "", Msg251 = "", Msg2511 = "", Msg2512 = "", Msg2513 = "", Msg252 = "", Msg253 = "", Msg254 = "", Msg255 = "", Msg256 = "", Msg257 = "", Msg258 = "", Msg259 = "", Msg41 = "", Msg5 = "", Msg61 = "", Msg9 = "", MsgMethod = "", MsgPage = "";
    }
}
