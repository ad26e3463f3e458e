/*
 * The explicit numbers keep each mode's integer value fixed if the members are reordered.
 */
namespace TabManager.Model
{
    public enum TabOpenMode
    {
        AlwaysOpenNewTab = 0,
        OpenExistedTabAlwaysReload = 1,
        OpenExistedTabOnlyReloadWhenPassedDataChange = 2,
    }
}
