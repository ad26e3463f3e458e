/*
 * Role operation codes are grouped by hundreds: roles in the 100s, folders and moves in the 200s,
 * then users in the 300s and organizations in the 400s. Within add, remove and set groups, the
 * last digit is 1, 2 or 3, as in 221, 222 and 223 for owned permissions.
 */
namespace UserManagementCommandsV2;

public enum RoleOperationType
{
    AddRole = 101,
    UpdateRole = 102,
    DeleteRoles = 103,
    AddRoleFolder = 201,
    UpdateRoleFolder = 202,
    DeleteRoleFolders = 203,
    MoveRoleOrFolder = 204,
    AddRoleOwnedPermissions = 221,
    RemoveRoleOwnedPermissions = 222,
    SetRoleOwnedPermissions = 223,
    AddUsersToRoles = 301,
    RemoveUsersFromRoles = 302,
    SetUsersForRoles = 303,
    AddOrganizationsToRoles = 401,
    RemoveOrganizationsFromRoles = 402,
    SetOrganizationsForRoles = 403
}
