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
        单个会员 = 4,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        有效会员 = 5, 无效会员 = 6, 指定会员用户名 = 单个会员
    }
}
