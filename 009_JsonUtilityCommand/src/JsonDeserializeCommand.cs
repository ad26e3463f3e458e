/*
 * Turns a JSON text formula into a parameter value on the server, and tells the designer what that
 * parameter looks like. ExecuteAsync evaluates JsonString and stores the parsed result under
 * ToParameter. GetGenerateParams parses SampleJson, when one is set, and uses JsonParseHelper to
 * declare the parameter as an object with dotted sub-property paths or as a list with item paths.
 * SampleJson is edited through the hyperlink editor supplied by JsonUtilityCommandDesigner.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using JsonUtilityCommand.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonUtilityCommand
{
    [Designer("JsonUtilityCommand.JsonUtilityCommandDesigner,JsonUtilityCommand")]
    [Icon("pack://application:,,,/JsonUtilityCommand;component/Resources/Icon.png")]
    [ResourcesDisplayName(nameof(Resources.JsonUtilityCommand_Deserialize_CommandName))]
    public class JsonDeserializeCommand : Command, ICommandExecutableInServerSideAsync, IServerCommandParamGenerator
    {
        /// <summary>
        /// Formula evaluated on each run; its result is turned into text with ToString before it is
        /// parsed.
        /// </summary>
        [FormulaProperty(CanSelectResource = false)]
        [SearchableProperty]
        [System.ComponentModel.DataAnnotations.Required]
        [ResourcesDisplayName(nameof(Resources.JsonUtilityCommand_JsonString))]
        public object JsonString { get; set; }

        /// <summary>
        /// Read only at design time by GetGenerateParams; it never changes what ExecuteAsync
        /// stores.
        /// </summary>
        [ResourcesDisplayName(nameof(Resources.SetSampleJson))]
        [ResourcesDescription(nameof(Resources.SetSampleJson_Tooltip))]
        public string SampleJson { get; set; }

        [SearchableProperty]
        [ResourcesDisplayName(nameof(Resources.JsonUtilityCommand_ToParameter))]
        [VariableNameProperty]
        public string ToParameter { get; set; }

        public async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            // A null formula result leaves jsonString null, which is stored as null without
            // calling the deserializer.
            var jsonString = (await dataContext.EvaluateFormulaAsync(JsonString))?.ToString();

            // The formula is still evaluated when no parameter name is set, and its result is then
            // discarded.
            if (!string.IsNullOrEmpty(ToParameter))
            {
                // Objects and arrays come back as JObject or JArray, so later steps can read
                // nested fields; text that is not valid JSON makes DeserializeObject throw.
                dataContext.Parameters[ToParameter] = jsonString == null ? null : JsonConvert.DeserializeObject(jsonString);
            }

            return new ExecuteResult();

        }

        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            // With no sample, the parameter is declared without any known fields.
            if (string.IsNullOrWhiteSpace(this.SampleJson))
            {
                yield return new GenerateNormalParam()
                {
                    ParamName = this.ToParameter,
                    ParamScope = GetCommandScope()
                };
            }
            else
            {
                var data = JsonConvert.DeserializeObject(this.SampleJson);

                // A JSON number or boolean comes back as a boxed value type and a JSON string
                // comes back as a string, so only objects and arrays reach the switch; a sample of
                // 42 declares a plain parameter.
                if (data == null || data.GetType().IsValueType || data is not JToken token)
                {
                    yield return new GenerateNormalParam()
                    {
                        ParamName = this.ToParameter,
                        ParamScope = GetCommandScope()
                    };
                    yield break;
                }

                // Token types other than Object and Array have no case, so nothing is yielded for
                // them.
                switch (token.Type)
                {
                    case JTokenType.Object:

                        // For the sample {"a":{"b":1}} the sub-properties are a and a.b.
                        yield return new GenerateObjectParam()
                        {
                            ParamName = this.ToParameter,
                            SubProperties = JsonParseHelper.GetPropertyNames(this.SampleJson),
                            ParamScope = GetCommandScope()
                        };

                        break;

                    case JTokenType.Array:

                        // For an array sample the item fields come from the first item.
                        yield return new GenerateListParam()
                        {
                            ParamName = this.ToParameter,
                            ItemProperties = JsonParseHelper.GetPropertyNames(this.SampleJson),
                            ParamScope = GetCommandScope()
                        };

                        break;
                }
            }

        }

        public override string ToString()
        {
            return Resources.JsonUtilityCommand_Deserialize_CommandName ?? ""; ;
        }

        public override CommandScope GetCommandScope()
        {
            // Adds the two workflow flags to the scopes that the base class reports.
            return base.GetCommandScope() | CommandScope.WorkflowShape | CommandScope.Workflow;
        }

    }
}
