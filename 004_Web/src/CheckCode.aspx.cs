/*
 * Serves a captcha image: Page_Load draws four random characters, keeps them in session state
 * under "CheckCode", and streams a 60×20 GIF of them as the whole response. CreateCode picks each
 * character with a cryptographic random source, and CreateImage adds line noise, draws the text
 * and replaces any page output with the image bytes.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;


public partial class CheckCode : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string checkCode = CreateCode(4);
        // Stored before the image is written, so a later post in the same session can be compared
        // against exactly the characters shown.
        Session["CheckCode"] = checkCode;
        CreateImage(checkCode);
    }
    #region 生成随机验证码

    public string CreateCode(int codeLength)
    {
        // The set has 22 symbols; the digits 0 and 1 and many letters are not in it.
        string numbers = "2,3,4,5,6,7,8,9,a,b,c,d,e,f,h,k,m,n,r,x,y,z";
        string[] code = numbers.Split(',');
        string result = "";
        using (RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider())
        {
            byte[] buffer = new byte[4];
            for (int i = 0; i < codeLength; i++)
            {
                rand.GetBytes(buffer);
                // Each character uses four random bytes read as an unsigned integer modulo 22; for
                // example, a value of 100 gives 100 % 22 = 12, which selects "e".
                result += code[BitConverter.ToUInt32(buffer, 0) % (uint)code.Length];
            }
        }
        return result;
    }

    #endregion  生成验证码结束

    #region  生成图片
    public void CreateImage(string code)
    {
        using (Bitmap img = new Bitmap(60, 20))
        using (Graphics g = Graphics.FromImage(img))
        {
        WebColorConverter webColorConverter = new WebColorConverter();
        g.Clear((Color)webColorConverter.ConvertFromString("#dadfec"));
        // Random only places the noise lines; the code itself comes from CreateCode.
        Random r = new Random();

        //画杂点
        for (int i = 0; i < 12; i++)
        {
            int x1 = r.Next(img.Width);
            int x2 = r.Next(img.Width);
            int y1 = r.Next(img.Height);
            int y2 = r.Next(img.Height);
            using (Pen pen = new Pen(Color.LightGray)) g.DrawLine(pen, x1, y1, x2, y2);
        }
        using (Font font = new Font("Arial", 15, (FontStyle.Bold | FontStyle.Italic)))
        using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, img.Width, img.Height),
         Color.Blue, Color.Gray, 1.2f, true))
        {
        g.DrawString(code, font, brush, 0, 0);
        }

        MemoryStream ms = new MemoryStream();
        img.Save(ms, ImageFormat.Gif);
        // Clears any buffered page markup so the body holds only the GIF bytes.
        Response.ClearContent();
        Response.ContentType = "image/Gif";
        Response.BinaryWrite(ms.ToArray());
        g.Dispose();
        img.Dispose();
        }
    }

    #endregion
}    
