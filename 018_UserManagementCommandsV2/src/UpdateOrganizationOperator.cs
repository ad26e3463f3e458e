/*
 * Updates one organization node's name and enabled state. Enable is resolved first as an optional
 * boolean: blank gives null, and "true"/"false" or "1"/"0" give their values. Then OrganizationId
 * is resolved as a required integer and OrganizationName as required text. Although
 * OrganizationName carries no Required attribute, blank text throws ValueNotNullOrEmpty here, so
 * every update must supply a name.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class UpdateOrganizationOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeName")]
        public object OrganizationName { get; set; }

        /// <summary>
        /// The display and value lists are resource keys that SRComboPropertyAttribute translates
        /// when read.
        /// </summary>
        [SRComboProperty(DisplayList = "OrganizationManagement_UpdateEnableOperationTypes", ValueList = "OrganizationManagement_UpdateEnableValues",IsEditable = false)]
        [ResourcesDisplayName("OrganizationManagement_Enable")]
        public string Enable { get; set; } = "inherit";
        
        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var enable = await commandInstance.ResolveNullableBoolParamAsync("Enable",Enable,dataContext);
            
            var orgNodeId =await commandInstance.ResolveIntParamAsync("OrganizationId",OrganizationId, dataContext);
            var orgNodeName = await commandInstance.ResolveNotNullStrParamAsync("OrganizationName",OrganizationName, dataContext);
           
            await dataContext.UserInfos.UpdateOrganizationAsync(orgNodeId, orgNodeName, enable);
            return new ExecuteResult();
        }
    }
}
