/*
 * Organization-management command. OperationType selects one of sixteen OrganizationOperationType
 * values, OrganizationCommandOperatorProvider builds the matching operator, and CommandBase runs
 * it. The last six members go to UserMappingOperatorBase subclasses, whose node comes from an
 * execute mode; the others take their ids straight from formula properties. Non-numeric text gives
 * null, and an undefined number throws NotSupportedException.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    [ResourcesCategory("UserManagementCommand_Title")]
    [System.ComponentModel.Designer("UserManagementCommandsV2.OrganizationManagementCommandDesigner, UserManagementCommandsV2")]
    [Icon("pack://application:,,,/UserManagementCommandsV2;component/Resources/organization.png")]
    [OrderWeight(300)]
    public class OrganizationManagementCommand : CommandBase
    
    {
        /// <summary>
        /// Builds the designer text, made of the category plus the operation label, or the category
        /// alone for non-numeric types.
        /// </summary>
        public override string ToString()
        {
            if (!int.TryParse(OperationType, out int index))
            {
                return Resource.OrganizationManagement_Category;
            }
          
            // Enum.GetValues returns the members in value order.
            var operationList = System.Enum.GetValues<OrganizationOperationType>();
            
            // Finds the position of the member whose value equals index. Since the values run from
            // 0 to 15 without gaps, "4" finds position 4, AddOrganizationMembersRoles, and shows
            // the fifth '|'-separated label. The resource labels must follow declaration order.
            int operationTypeIndex = 0;
            for (; operationTypeIndex < operationList.Length; operationTypeIndex++)
            {
                if ((int)operationList[operationTypeIndex] == index)
                {
                    break;
                }
            }
            
            string[] operationTypeStrArray = Resource.OrganizationManagement_OperationTypes.Split('|');
            string operationTypeStr = operationTypeStrArray[operationTypeIndex];
            return Resource.OrganizationManagement_Category + ": " + operationTypeStr;
        }

        [Required]
        [ResourcesDisplayName("OrganizationManagement_OperationType")]
        public override string OperationType { get; set; }
    }

    public class OrganizationCommandOperatorProvider : ICommandOperatorProvider
    {
        /// <summary>
        /// Builds a new operator instance on every call. Non-numeric text returns null.
        /// </summary>
        public ICommandOperator GetCommandOperator(string type)
        {
            if (!this.TryResolveEnumParam(type, out OrganizationOperationType operationType))
            {
                return null;
            }

            // Maps each number to its operator. Adding a member needs an arm here as well as a
            // label in OrganizationManagement_OperationTypes.
            ICommandOperator commandOperator = operationType switch
            {
                OrganizationOperationType.AddOrganization => new AddOrganizationOperator(),
                OrganizationOperationType.UpdateOrganization => new UpdateOrganizationOperator(),
                OrganizationOperationType.DeleteOrganizations => new DeleteOrganizationsOperator(),
                OrganizationOperationType.MoveOrganization => new MoveOrganizationOperator(),
                OrganizationOperationType.AddOrganizationMembersRoles => new AddOrganizationMembersRolesOperator(),
                OrganizationOperationType.RemoveOrganizationMembersRoles => new RemoveOrganizationMembersRolesOperator(),
                OrganizationOperationType.SetOrganizationMembersRoles => new SetOrganizationMembersRolesOperator(),
                OrganizationOperationType.AddOrganizationLeaders => new AddOrganizationLeadersOperator(),
                OrganizationOperationType.RemoveOrganizationLeaders => new RemoveOrganizationLeadersOperator(),
                OrganizationOperationType.SetOrganizationLeaders => new SetOrganizationLeadersOperator(),

                OrganizationOperationType.AddUsersToOrganizations => new AddUsersToOrganizationOnOrganizationOperator(),
                OrganizationOperationType.RemoveUsersFromOrganizations => new RemoveUsersFromOrganizationOnOrganizationOperator(),
                OrganizationOperationType.SetUsersForOrganizations => new SetUsersForOrganizationsOperator(),
                OrganizationOperationType.AddOrganizationsToRoles => new AddOrganizationsToRolesOnOrganizationOperator(),
                OrganizationOperationType.RemoveOrganizationsFromRoles => new RemoveOrganizationsFromRolesOnOrganizationOperator(),
                OrganizationOperationType.SetRolesForOrganizations => new SetRolesForOrganizationsOperator(),
                _ => throw new System.NotSupportedException(operationType.ToString()),
            };
            return commandOperator;
        }
    }
}
