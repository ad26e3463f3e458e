/*
 * Removes users from organization nodes. OperateAsync resolves both formulas as collections, one
 * of integer organization ids and one of user-name strings, and passes them to one UserInfos call.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class RemoveUsersFromOrganizationOnOrganizationOperator : ObjectPropertyBase, ICommandOperator
    {
        /// <summary>
        /// This property is plural despite the single-node display key. The collection description
        /// key and the plural integer resolver treat it as a list.
        /// </summary>
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object OrganizationIds { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserNames")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object UserNames { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var organizationIds = await commandInstance.ResolveIntParamsAsync("OrganizationIds", this.OrganizationIds, dataContext);
            var userNames = await commandInstance.ResolveStrParamsAsync("UserNames", this.UserNames, dataContext);

            // Organization ids go first and user names second, as in the add counterpart.
            await dataContext.UserInfos.RemoveUsersFromOrganizationsAsync(organizationIds, userNames);

            return new ExecuteResult();
        }
    }
}
