namespace CommonLib
{
    /// <summary>
    /// 站点管理的接口，由各版本IIS的管理类实现
    /// </summary>
    public interface IWebControl
    {
    }
}
