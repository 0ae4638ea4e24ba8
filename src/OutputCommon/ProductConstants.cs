/*
 * Holds one compile-time constant giving the product name as a lowercase string.
 */
namespace OutputCommon
{
    public static class ProductConstants
    {
        public const string CamtasiaProductName = "camtasiastudio";
    }
}
