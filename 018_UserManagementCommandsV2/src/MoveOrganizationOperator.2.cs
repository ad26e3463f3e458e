/*
 * Moves one organization node relative to a target node. OperateAsync resolves the two integer ids
 * and evaluates the position formula to text. It then maps that text to a MovingPositionType value
 * by resource and passes the enum as an integer to one UserInfos call.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class MoveOrganizationOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_TargetOrgNodeId")]
        public object TargetOrganizationId { get; set; }

        /// <summary>
        /// Its recommended values come from the resource key named in SRRecommendedValues, and
        /// SupportParameters = false turns off parameter support for this formula.
        /// </summary>
        [Required]
        [SRFormulaProperty(SRRecommendedValues = "OrganizationManagement_MovePositionTypes", SupportParameters = false, CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_MovePositionType")]
        [ResourcesDescription("OrganizationManagement_MovePositionTypeDescription")]
        public object MovePositionType { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId", this.OrganizationId, dataContext);
            var targetOrgNodeId = await commandInstance.ResolveIntParamAsync("TargetOrganizationId", this.TargetOrganizationId, dataContext);
            // Unlike the ids, this value is evaluated directly with EvaluateFormulaAsync. A null
            // result becomes a null string through ?. before the resource lookup.
            var movePositionType = commandInstance.ResolveEnumValueByResource<MovingPositionType>("MovePositionType", (await dataContext.EvaluateFormulaAsync(this.MovePositionType))?.ToString());

            // The cast sends the enum's underlying number, so renumbering MovingPositionType
            // members changes what is sent.
            await dataContext.UserInfos.MoveEntireOrganizationAsync(orgNodeId, targetOrgNodeId, (int)movePositionType);

            return new ExecuteResult();
        }
    }
}
