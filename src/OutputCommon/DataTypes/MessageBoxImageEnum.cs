/*
 * Lists message box icon choices; None, the first member, is the zero default.
 */
namespace OutputCommon.DataTypes
{
    public enum MessageBoxImageEnum
    {
        None,
        Error,
        Question,
        Warning,
        Information
    }
}
