/*
 * Gives the direction of an owned-permission relation: Possess is 0 and BePossessed is 1.
 */
namespace UserManagementCommandsV2;

public enum OwnedPermissionType
{
    Possess = 0,
    BePossessed = 1
}
