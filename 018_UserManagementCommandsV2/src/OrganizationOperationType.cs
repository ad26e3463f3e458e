/*
 * Lists the sixteen organization operations, valued 0 to 15 in declaration order. The value is
 * stored as OperationType text and mapped to an operator by OrganizationCommandOperatorProvider.
 * OrganizationManagementCommand.ToString uses it to pick the label at the same position in
 * OrganizationManagement_OperationTypes. Inserting or reordering a member therefore shifts the
 * number of every later member and changes what stored values select.
 */
using System.ComponentModel.DataAnnotations;
using GrapeCity.Forguncy.Plugin;
using static UserManagementCommandsV2.Resource;

namespace UserManagementCommandsV2
{
    public enum OrganizationOperationType
    {
        /// <summary>
        /// The first four members take their labels from Display, using resource names.
        /// </summary>
        [Display(ShortName = nameof(OrganizationManagement_OperationType_AddOrganization),Name = nameof(OrganizationManagement_OperationType_AddOrganization))]
        AddOrganization = 0,
        [Display(ShortName = nameof(OrganizationManagement_OperationType_UpdateOrganization),Name = nameof(OrganizationManagement_OperationType_UpdateOrganization))]
        UpdateOrganization,
        [Display(ShortName = nameof(OrganizationManagement_OperationType_DeleteOrganizations),Name = nameof(OrganizationManagement_OperationType_DeleteOrganizations))]
        DeleteOrganizations,
        [Display(ShortName = nameof(OrganizationManagement_OperationType_MoveOrganization),Name = nameof(OrganizationManagement_OperationType_MoveOrganization))]
        MoveOrganization,
        /// <summary>
        /// From here on, labels come from SRComboBoxItem, which looks the key up through
        /// ResourceHelper and falls back to the key itself when it is missing.
        /// </summary>
        [SRComboBoxItem("OrganizationManagement_OperationType_AddOrganizationMembersRoles")]
        AddOrganizationMembersRoles,
        [SRComboBoxItem("OrganizationManagement_OperationType_RemoveOrganizationMembersRoles")]
        RemoveOrganizationMembersRoles,
        [SRComboBoxItem("OrganizationManagement_OperationType_SetOrganizationMembersRoles")]
        SetOrganizationMembersRoles,
        [SRComboBoxItem("OrganizationManagement_OperationType_AddOrganizationLeaders")]
        AddOrganizationLeaders,
        [SRComboBoxItem("OrganizationManagement_OperationType_RemoveOrganizationLeaders")]
        RemoveOrganizationLeaders,
        [SRComboBoxItem("OrganizationManagement_OperationType_SetOrganizationLeaders")]
        SetOrganizationLeaders,
        
        /// <summary>
        /// Members 10 to 12 act on users of a node taken from an execute mode.
        /// </summary>
        [SRComboBoxItem("OrganizationManagement_OperationType_AddUsersToOrganizations")]
        AddUsersToOrganizations,
        [SRComboBoxItem("OrganizationManagement_OperationType_RemoveUsersFromOrganizations")]
        RemoveUsersFromOrganizations,
        [SRComboBoxItem("OrganizationManagement_OperationType_SetUsersForOrganizations")]
        SetUsersForOrganizations,
        
        /// <summary>
        /// Members 13 to 15 map organizations to roles, also through an execute mode.
        /// </summary>
        [SRComboBoxItem("OrganizationManagement_OperationType_AddOrganizationsToRoles")]
        AddOrganizationsToRoles,
        [SRComboBoxItem("OrganizationManagement_OperationType_RemoveOrganizationsFromRoles")]
        RemoveOrganizationsFromRoles,
        [SRComboBoxItem("OrganizationManagement_OperationType_SetRolesForOrganizations")]
        SetRolesForOrganizations,
    }
}
