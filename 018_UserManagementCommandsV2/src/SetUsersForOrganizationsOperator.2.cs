/*
 * Sets the users of organization nodes from a user-name list. OperateAsync resolves the required
 * id collection and the optional name collection, then makes one UserInfos call with the ids
 * first.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    [ResourcesDescription("Operator_Description_SetUsersForOrganizations")]
    public class SetUsersForOrganizationsOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object OrganizationIds { get; set; }

        /// <summary>
        /// This property is optional here, unlike UserNames in the add and remove user operators,
        /// and it is resolved with the extra true argument.
        /// </summary>
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserNames")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object UserNames { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            // The ids use the plain plural resolver with no extra argument, and the property stays
            // required.
            var organizationIds = await commandInstance.ResolveIntParamsAsync("OrganizationIds", this.OrganizationIds, dataContext);
            var userNames = await commandInstance.ResolveStrParamsAsync("UserNames", this.UserNames, dataContext, true);
            
            // Both collections are fully resolved before this single write.
            await dataContext.UserInfos.SetUsersForOrganizationsAsync(organizationIds, userNames);

            return new ExecuteResult();
        }
    }
}
