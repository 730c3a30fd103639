/*
 * Status values for web API results: success is 1 and fail is 2.
 */
namespace UtilityUI.Common
{
    public class Enum_WebAPI
    {
        public enum status
        {
            success = 1,
            fail = 2
        }
    }
}
