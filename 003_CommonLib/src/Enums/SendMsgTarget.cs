namespace CommonLib.Enums
{
    /// <summary>
    /// 发送对象
    /// </summary>
    public enum SendMsgTarget
    {
        /// <summary>
        /// Only 单个会员 needs one particular member as the target.
        /// </summary>
        所有会员 = 1,
        代理会员 = 2,
        成功客户 = 3,
        单个会员 = 4
    }
}
