/*
 * Names two menu destinations; Browse, being zero, is the default value.
 */
namespace LichTiViVN.Models
{
    public enum MenuItemType
    {
        Browse,
        About
    }
}
