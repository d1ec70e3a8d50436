/*
 * Three fixed values rank a version as newer, up to date or outdated.
 */
namespace ToolSet.ColorPicker.TorroLor.Common.Enums
{
    public enum VersionStatus
    {
        Newer = 0,
        UpToDate = 1,
        Outdated = 2,
    }
}
