namespace Core
{
    /// <summary>
    /// Core自身的错误码
    /// </summary>
    public enum SysErrCode
    {
        发送消息出错 = 2001
    }
}
