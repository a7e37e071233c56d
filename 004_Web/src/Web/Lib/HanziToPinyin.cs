using System.Text;

namespace Web
{
    /// <summary>
    /// 汉字转拼音首字母:按GB2312一级汉字(以拼音排序)的区位码范围取首字母
    /// </summary>
    public class HanziToPinyin
    {
        private static readonly int[] Starts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
        private const string Letters = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// 每个字的首字母(非汉字原样保留)
        /// </summary>
        public static string GetAllPYLetters(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str ?? "")
            {
                sb.Append(Letter(c));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 第一个字的首字母
        /// </summary>
        public static string GetFirstPYLetter(string str)
        {
            return string.IsNullOrEmpty(str) ? "" : Letter(str[0]).ToString();
        }

        private static char Letter(char c)
        {
            if (c < 0x80)
                return char.ToUpper(c);
            byte[] b = Encoding.GetEncoding("gb2312").GetBytes(c.ToString());
            if (b.Length < 2)
                return c;
            int code = b[0] * 256 + b[1];
            for (int i = 0; i < Letters.Length; i++)
            {
                if (code >= Starts[i] && code < Starts[i + 1])
                    return Letters[i];
            }
            return c;
        }
    }
}
