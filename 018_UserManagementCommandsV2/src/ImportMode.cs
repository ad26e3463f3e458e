/*
 * Lists two import modes with implicit values: Merge is 0 and Override is 1.
 */
namespace UserManagementCommandsV2;

public enum ImportMode
{
    Merge,
    Override
}
