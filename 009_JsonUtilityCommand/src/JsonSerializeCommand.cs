/*
 * Converts the value of a formula to JSON text on the server and stores it in a named parameter,
 * which it declares to the designer as a plain value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using JsonUtilityCommand.Properties;
using Newtonsoft.Json;

namespace JsonUtilityCommand
{
    [Icon("pack://application:,,,/JsonUtilityCommand;component/Resources/Icon.png")]
    [ResourcesDisplayName(nameof(Resources.JsonUtilityCommand_Serialize_CommandName))]
    public class JsonSerializeCommand : Command, ICommandExecutableInServerSideAsync, IServerCommandParamGenerator
    {
        [FormulaProperty(CanSelectResource = false)]
        [SearchableProperty]
        [System.ComponentModel.DataAnnotations.Required]
        [ResourcesDisplayName(nameof(Resources.JsonUtilityCommand_Object))]
        public object SourceObject { get; set; }

        [SearchableProperty]
        [ResourcesDisplayName(nameof(Resources.JsonUtilityCommand_ToParameter))]
        [VariableNameProperty]
        public string ToParameter { get; set; }

        public async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            // The evaluated value goes to JsonConvert unchanged; a null result becomes the text
            // null.
            var valueAsync = await dataContext.EvaluateFormulaAsync(SourceObject);

            if (!string.IsNullOrEmpty(ToParameter))
            {
                dataContext.Parameters[ToParameter] = JsonConvert.SerializeObject(valueAsync);
            }

            return new ExecuteResult();

        }

        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            // Always one plain parameter, since the output is text with no fields; its scope is a
            // fixed cast value, not the result of GetCommandScope().
            yield return new GenerateNormalParam()
            {
                ParamName = this.ToParameter,
                ParamScope = (CommandScope)2047
            };
        }

        public override string ToString()
        {
            return Resources.JsonUtilityCommand_Serialize_CommandName ?? ""; ;
        }
        public override CommandScope GetCommandScope()
        {
            // Same widening as the deserialize command: the two workflow flags are added to the
            // base scopes.
            return base.GetCommandScope() | CommandScope.WorkflowShape | CommandScope.Workflow;
        }

    }
}
