/*
 * Computes the MD5 digest of a string encoded in a named character set and returns it as 32
 * upper-case hex characters.
 */
using System;
using System.Security.Cryptography;

namespace Web.API.Pay.Tenpay.ForthWith
{
    public class MD5Util
    {
        public MD5Util()
        {
        }

        public static String GetMD5(String encypStr, String charset)
        {
            String retStr;
            //创建md5对象
            MD5CryptoServiceProvider m5 = new MD5CryptoServiceProvider();

            byte[] inputBye;
            byte[] outputBye;

            //使用指定编码方式把字符串转化为字节数组，失败时使用GB2312．
            try
            {
                inputBye = System.Text.Encoding.GetEncoding(charset).GetBytes(encypStr);
            }
            catch (Exception)
            {
                // An unknown charset name makes GetEncoding throw, and GB2312 is used instead.
                inputBye = System.Text.Encoding.GetEncoding("GB2312").GetBytes(encypStr);
            }

            outputBye = m5.ComputeHash(inputBye);

            // BitConverter gives "0A-FF" for the bytes 0x0A and 0xFF, and removing the dashes
            // gives "0AFF".
            retStr = System.BitConverter.ToString(outputBye);
            retStr = retStr.Replace("-", "").ToUpper();
            return retStr;
        }


    }
}
