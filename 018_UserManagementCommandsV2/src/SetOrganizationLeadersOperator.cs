/*
 * Sets the leaders of one organization node from a user-name list. OperateAsync resolves the
 * required integer id and the optional name collection, then makes one UserInfos call.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    [ResourcesDescription("Operator_Description_SetOrganizationLeaders")]
    public class SetOrganizationLeadersOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        /// <summary>
        /// This property is not marked [Required], unlike UserNames in the add and remove leader
        /// operators.
        /// </summary>
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserNames")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object UserNames { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var organizationId = await commandInstance.ResolveIntParamAsync("OrganizationId", this.OrganizationId, dataContext);
            // The extra true argument appears only where the collection property is optional. Its
            // effect lies in the resolver, so keep the argument and the missing [Required] in
            // step.
            var userNames = await commandInstance.ResolveStrParamsAsync("UserNames", this.UserNames, dataContext, true);

            await dataContext.UserInfos.SetOrganizationLeadersAsync(organizationId, userNames);

            return new ExecuteResult();
        }
    }
}
