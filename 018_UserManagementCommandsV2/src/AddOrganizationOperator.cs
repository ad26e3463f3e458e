/*
 * Creates an organization node from three formula inputs and can publish the new node's id as a
 * parameter for later commands. OperateAsync resolves the inputs through the helpers of the owning
 * CommandBase, calls AddOrganizationAsync, and then writes the returned id into
 * dataContext.Parameters under the name held in NewId. GetGenerateParams announces that same name,
 * so later steps can refer to it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class AddOrganizationOperator : ObjectPropertyBase, ICommandOperator, IContainsResultOperator
    {
        /// <summary>
        /// Name of the parameter that receives the new node id. If it is blank or whitespace, the
        /// id is not stored anywhere.
        /// </summary>
        [ResultToProperty]
        [DefaultValue("newId")]
        [ResourcesDisplayName("UserManagementCommand_ReturnNewId")]
        public string NewId { get; set; } = "newId";

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeName")]
        public object OrganizationName { get; set; }

        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_LevelId")]
        public object LevelId { get; set; }

        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_ParentOrgNodeId")]
        public object ParentOrganizationId { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            // A blank or whitespace-only name throws here, and CommandBase.ExecuteAsync turns that
            // into an error result before any node is created.
            var orgNodeName = await commandInstance.ResolveNotNullStrParamAsync("OrganizationName",OrganizationName, dataContext);
            // Level and parent are optional. Blank text gives null, and non-numeric text throws
            // with the property's display name.
            var levelId = await commandInstance.ResolveNullableIntParamAsync("LevelId", LevelId, dataContext);
            var parentOrgNodeId = await commandInstance.ResolveNullableIntParamAsync("ParentOrganizationId", ParentOrganizationId, dataContext);
            
            int nodeId = await dataContext.UserInfos.AddOrganizationAsync(orgNodeName, parentOrgNodeId, levelId);

            if (!string.IsNullOrWhiteSpace(NewId))
            {
                dataContext.Parameters[NewId] = nodeId;
            }

            return new ExecuteResult();
        }

        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            yield return new GenerateObjectParam
            {
                ParamName = NewId,
                Description = Resource.UserManagementCommand_ReturnNewId_Description
            };
        }
    }
}
