using System;
using System.IO;
using System.Web;
using CommonLib;
using QzTaskPlanService.Helper;
using Xunit;

public class CommonLibTests
{
    [Fact]
    public void DESIsSharedByAllParts()
    {
        string text = "update Task_Plan set Remark2='中文' where RecID=1";
        Assert.Equal(text, FastLib.DecryptDES(Helper.EncryptDES(text)));
        Assert.Equal(text, Helper.DecryptDES(FastLib.EncryptDES(text)));
        Assert.NotEqual(text, Helper.EncryptDES(text));
        Assert.Equal("not base64!", Helper.DecryptDES("not base64!"));
    }

    [Fact]
    public void Md5Form()
    {
        Assert.Equal("E10ADC3949BA59ABBE56E057F20F883E", Helper.md5("123456", 32));
        Assert.Equal("49BA59ABBE56E057", Helper.md5("123456", 16));
    }

    [Fact]
    public void GetRequestReadsByMethodWithDefaults()
    {
        HttpRequest request = new HttpRequest("", "http://localhost/a.aspx?id=7&name=q&day=2020-01-02", "id=7&name=q&day=2020-01-02");
        // Mono keeps the posted form in a private collection; fill it as a POST would
        System.Reflection.FieldInfo formField = typeof(HttpRequest).GetField("form", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        System.Collections.Specialized.NameValueCollection form = (System.Collections.Specialized.NameValueCollection)Activator.CreateInstance(formField.FieldType, true);
        form.Add(HttpUtility.ParseQueryString("id=9&price=1.5&bad=x"));
        formField.SetValue(request, form);
        HttpContext.Current = new HttpContext(request, new HttpResponse(new StringWriter()));
        Assert.Equal(7, GetRequest.GetInt32("id", Method.Get, 0));
        Assert.Equal(9, GetRequest.GetInt32("id", Method.Form, 0));
        Assert.Equal(7, GetRequest.GetInt32("id", Method.GetAndPost, 0));
        Assert.Equal(1.5m, GetRequest.GetDecimal("price", Method.Post, 0));
        Assert.Equal(-1, GetRequest.GetInt32("bad", Method.Post, -1));
        Assert.Equal(new DateTime(2020, 1, 2), GetRequest.GetDateTime("day", Method.QueryString, DateTime.MinValue));
        Assert.Equal("q", GetRequest.GetString("name"));
        Assert.Null(GetRequest.GetString("none", Method.Get));
        Assert.Equal("d", GetRequest.GetString("none", Method.Post, "d"));
    }

    [Fact]
    public void EnumAliasesShareTheirValues()
    {
        Assert.Equal(CommonLib.Enums.ActionSQL.创建SQL, CommonLib.Enums.ActionSQL.CreateSQL);
        Assert.Equal(CommonLib.Enums.ActionClass.Host, (CommonLib.Enums.ActionClass)Enum.Parse(typeof(CommonLib.Enums.ActionClass), "Create"));
        Assert.Equal(Method.Post, Method.POST);
    }
}
