/*
 * Shared base for operators that map users or organizations against a node, where the inputs can
 * come from formulas or from an execute mode. OperateAsync copies UserIds, NodeIds and RoleIds
 * into CommandMode and asks it for the valid execute mode. It then builds the id lists that this
 * mode calls for and hands both to the subclass's abstract OperateAsync. Subclasses read the node
 * from executeMode.NodeId and the lists from the command infos.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public abstract class UserMappingOperatorBase : ObjectPropertyBase, ICommandOperator
    {
        /// <summary>
        /// Starts in command mode, matching the default CommandMode.
        /// </summary>
        private string _executeMode = OrganizationUserMappingCommand.executeMode_commandMode;
        
        [SRFormulaProperty(SRRecommendedValues = "OrganizationUserMappingCommand_ExecuteModes", CanSelectResource = false,SupportParameters = false)]
        [ResourcesDisplayName("OrganizationUserMappingCommand_ExecuteMode")]
        public object ExecuteMode
        {
            get => _executeMode;
            // Assigning ExecuteMode replaces CommandMode with a new instance for the chosen mode,
            // dropping any settings on the previous one. Any other value only updates the stored
            // text and keeps the current CommandMode.
            set
            {
                _executeMode = value?.ToString();
                switch (ExecuteMode)
                {
                    case OrganizationUserMappingCommand.executeMode_commandMode:
                        CommandMode = new CommandExecuteMode();
                        break;
                    case OrganizationUserMappingCommand.executeMode_excelMode:
                        CommandMode = new ExcelImportMode();
                        break;

                }
            }
        }

        /// <summary>
        /// Holds the mode-specific settings. Its ResolveValidExecuteMode decides which mode is
        /// actually used.
        /// </summary>
        [TabObjectPropertyDisplay]
        [Required]
        public ExecuteModeBase CommandMode { get; set; } = new CommandExecuteMode();
        
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserIds")]
        public object UserIds { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_NodeIds")]
        public object NodeIds { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_RoleIds")]
        public object RoleIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var executeMode = await ResolveValidExecuteModeAsync(dataContext, commandInstance);
            var commandInfos = await ResolveValidCommandInfosAsync(dataContext, commandInstance,executeMode);

            await OperateAsync(dataContext, commandInfos,executeMode);

            return new ExecuteResult();
        }

        protected abstract Task OperateAsync(IServerCommandExecuteContext dataContext, ICommandInfos commandInfos,ExecuteModeBase executeMode);


        private async Task<ExecuteModeBase> ResolveValidExecuteModeAsync( IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            // The mode object receives the raw formula objects, not resolved ids.
            CommandMode.UserIds = UserIds;
            CommandMode.NodeIds = NodeIds;
            CommandMode.RoleIds = RoleIds;
            return await CommandMode.ResolveValidExecuteMode(dataContext, commandInstance);
        }

        private Task<ICommandInfos> ResolveValidCommandInfosAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance,ExecuteModeBase executeMode)
        {
            // Dispatches on the runtime type of the returned mode, not on the ExecuteMode text.
            // Excel mode builds its command infos itself.
            switch (executeMode)
            {
                case CommandExecuteMode:
                    return ResolveValidCommandModeAsync(dataContext, commandInstance);
                case ExcelImportMode excelImportMode:
                    return excelImportMode.ResolveValidExcelImportModeAsync(dataContext, commandInstance);
            }

            return null;
        }

        /// <summary>
        /// In command mode, all three lists are required comma-separated ids, resolved as users,
        /// then roles, then nodes. For example, UserIds "7,9", RoleIds "2" and NodeIds "4" give [7,
        /// 9], [2] and [4]. A blank list throws before the subclass runs.
        /// </summary>
        private async Task<ICommandInfos> ResolveValidCommandModeAsync( IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var commandInfos = new SimpleCommandInfos();
            commandInfos.UserIds = await commandInstance.ResolveIntParamsAsync("UserIds", UserIds, dataContext, false);
            commandInfos.RoleIds = await commandInstance.ResolveIntParamsAsync("RoleIds", RoleIds, dataContext, false);
            commandInfos.NodeIds = await commandInstance.ResolveIntParamsAsync("NodeIds", NodeIds, dataContext, false);
            return commandInfos;
        }
    }
}
