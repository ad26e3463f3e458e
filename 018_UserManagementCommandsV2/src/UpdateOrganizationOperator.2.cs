/*
 * Updates one organization node's name and, optionally, its level and parent. OperateAsync
 * resolves four values and passes them to one UserInfos call. These are a required integer id, a
 * name read through the not-null string resolver, and two nullable integers.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class UpdateOrganizationOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeName")]
        public object OrganizationName { get; set; }

        /// <summary>
        /// LevelId and ParentOrganizationId lack [Required] and are resolved as nullable ints, so
        /// the values handed on are int?.
        /// </summary>
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_LevelId")]
        public object LevelId { get; set; }

        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_ParentOrgNodeId")]
        public object ParentOrganizationId { get; set; }



        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId", this.OrganizationId, dataContext);
            // The name is the one property here not read as an integer.
            var orgNodeName = await commandInstance.ResolveNotNullStrParamAsync("OrganizationName", this.OrganizationName, dataContext);
            var levelId = await commandInstance.ResolveNullableIntParamAsync("LevelId", this.LevelId, dataContext);
            var parentOrgNodeId = await commandInstance.ResolveNullableIntParamAsync("ParentOrganizationId", this.ParentOrganizationId, dataContext);

            // The parent id is passed before the level id, the reverse of the order in which the
            // properties and locals are declared. Swapping them would write each value into the
            // other field.
            await dataContext.UserInfos.UpdateOrganizationAsync(orgNodeId, orgNodeName, parentOrgNodeId, levelId);

            return new ExecuteResult();
        }
    }
}
