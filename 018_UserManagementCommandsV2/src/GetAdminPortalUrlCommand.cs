/*
 * Standalone command that copies the user service URL from the server context into a parameter
 * named by ResultProperty. GetGenerateParams announces that name so later steps can use it. It
 * does not derive from CommandBase, so it has no operator and no catch; it writes the value
 * directly and completes synchronously.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    [ResourcesCategory("UserManagementCommand_Title")]
    [Icon("pack://application:,,,/UserManagementCommandsV2;component/Resources/get_url.png")]
    [OrderWeight(500)]
    public class GetAdminPortalUrlCommand : Command, ICommandExecutableInServerSideAsync, IServerCommandParamGenerator
    {
        [Required]
        [ResourcesDisplayName("GetAdminPortalUrl_SaveUrlTo")]
        [ResultToProperty]
        public string ResultProperty
        {
            get;
            set;
        }

        public Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            // Stores the value under ResultProperty as given. A name already in use is
            // overwritten.
            dataContext.Parameters[ResultProperty] = dataContext.UserInfos.UserServiceURL;

            var execResult = new ExecuteResult();

            return Task.FromResult(execResult);
        }

        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            yield return new GenerateObjectParam
            {
                ParamName = ResultProperty,
            };
        }

        public override CommandScope GetCommandScope()
        {
            return CommandScope.ServerSideTab | CommandScope.ServerEvent | CommandScope.Trigger;
        }

        /// <summary>
        /// The text shown in the designer list is the category resource alone.
        /// </summary>
        public override string ToString()
        {
            return Resource.GetAdminPortalUrl_Category;
        }
    }
}
