namespace CommonLib
{
    /// <summary>
    /// 字符串转换的扩展方法
    /// </summary>
    public static class StringExtension
    {
        public static int GetInt32(this string inputStr, int defaultValue)
        {
            return ToObj.GetInt32(inputStr, defaultValue);
        }
    }
}
