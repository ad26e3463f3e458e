/*
 * Organization operation codes are grouped by hundreds. The 100s hold add, update, delete and
 * move. The 200s through 500s cover members' roles, leaders, users and roles. In each of those
 * groups, 1 adds, 2 removes and 3 sets; for example, 401, 402 and 403 act on users.
 */
namespace UserManagementCommandsV2;

public enum OrganizationOperationType
{
    AddOrganization = 101,
    UpdateOrganization = 102,
    DeleteOrganizations = 103,
    MoveOrganization = 104,
    AddOrganizationMembersRoles = 201,
    RemoveOrganizationMembersRoles = 202,
    SetOrganizationMembersRoles = 203,
    AddOrganizationLeaders = 301,
    RemoveOrganizationLeaders = 302,
    SetOrganizationLeaders = 303,
    AddUsersToOrganizations = 401,
    RemoveUsersFromOrganizations = 402,
    SetUsersForOrganizations = 403,
    AddOrganizationsToRoles = 501,
    RemoveOrganizationsFromRoles = 502,
    SetRolesForOrganizations = 503
}
