/*
 * User operation codes are grouped by hundreds. Every member except Login and Logout has a
 * similarly named operator class, such as AddUser and AddUserOperator.
 */
namespace UserManagementCommandsV2;

public enum UserOperationType
{
    Login = 101,
    Logout = 102,
    AddUser = 201,
    UpdateUser = 202,
    DeleteUsers = 203,
    SetUsersValidity = 211,
    SetUsersPassword = 221,
    AddUsersToRoles = 301,
    RemoveUsersFromRoles = 302,
    SetRolesForUsers = 303,
    AddUsersToOrganizations = 401,
    RemoveUsersFromOrganizations = 402,
    SetOrganizationsForUsers = 403,
    GetUserOwnedRoles = 501
}
