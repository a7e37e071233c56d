/*
 * Numbers the three kinds of user attribute input explicitly, 1 to 3.
 */
namespace Web.Lib.Shop
{
    public enum UserAttrType
    {
        单选 = 1,
        复选 = 2,
        输入 = 3
    }
}
