/*
 * Base for server-side commands that hand their work to a pluggable operator object held in
 * CommandOperator. ExecuteAsync checks that the operator implements ICommandOperator and passes
 * itself in, so the operator can call back into the Resolve helpers here to evaluate its formula
 * properties. Those helpers throw on missing or malformed input. ExecuteAsync catches every
 * exception and returns it as an ErrCode 500 result, so a bad parameter stops the operation before
 * any later user-info call. Error messages name the parameter through the ResourcesDisplayName
 * found on the operator property of the same name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.Plugin.Attributes;

namespace UserManagementCommandsV2
{
    public abstract class CommandBase 
        : Command, 
            ICommandExecutableInServerSideAsync, 
            IServerCommandParamGenerator

    {
        public async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
           
            try
            {
                // The default CommandOperator fails here, as does any object that is not an
                // ICommandOperator. The message quotes the current OperationType value.
                if (CommandOperator is not ICommandOperator operation)
                {
                    throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotValid"), nameof(OperationType), OperationType));
                }

                return await operation.OperateAsync(dataContext, this);
            }
            catch (Exception e)
            {
                // Message and Log both carry the exception text. Nothing is rethrown, so the
                // caller sees only this result.
                return new ExecuteResult()
                {
                    ErrCode = 500,
                    Message = e.Message,
                    Log = e.Message
                };
            }
        }
       

        /// <summary>
        /// Holds the operator chosen by OperationType. CommandDesignerBase replaces it whenever the
        /// operation type changes in the designer.
        /// </summary>
        [FlatObjectProperty]
        [DiffTypeNameIgnore]
        public ObjectPropertyBase CommandOperator { get; set; } = new ObjectPropertyBase();
       

        public override CommandScope GetCommandScope()
        {
            return CommandScope.ServerSideTab | CommandScope.ServerEvent | CommandScope.Trigger;
        }

        /// <summary>
        /// Holds the numeric text of an operation enum value, which the providers and the ToString
        /// overrides parse.
        /// </summary>
        public abstract string OperationType { get; set; }

        /// <summary>
        /// Only operators that also implement IContainsResultOperator contribute parameters; any
        /// other yields nothing. Of the operators shown, AddOrganizationOperator is such a case.
        /// </summary>
        public virtual IEnumerable<GenerateParam> GetGenerateParams()
        {
            if ((CommandOperator as ICommandOperator) is not IContainsResultOperator containsResultOperator)
            {
                yield break;
            }
            foreach (var generateParam in containsResultOperator.GetGenerateParams())
            {
                yield return generateParam;
            }
        }


        /// <summary>
        /// Evaluates the formula and accepts "true" or "false" in any case, or the integers 0 and
        /// 1. For example, "1" gives true and "0" gives false, while "2" or a null result throws
        /// ValueNotValid.
        /// </summary>
        public async Task<bool> ResolveBoolParamAsync(string paramName, object paramValue, IServerCommandExecuteContext dataContext)
        {
            var strValue = (await dataContext.EvaluateFormulaAsync(paramValue))?.ToString();
            
            if (bool.TryParse(strValue,out var result))
            {
                return result;
            }
            if (int.TryParse(strValue, out var intResult) && intResult is >= 0 and <= 1)
            {
                return intResult == 1;
            }

            var displayName = ResolveDisplayName(paramName);
            throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotValid"), displayName, strValue));
        }

        /// <summary>
        /// Follows the same rules as ResolveBoolParamAsync, except that a null, empty or whitespace
        /// result yields null instead of throwing.
        /// </summary>
        public async Task<bool?> ResolveNullableBoolParamAsync(string paramName, object paramValue, IServerCommandExecuteContext dataContext)
        {
            var strValue = (await dataContext.EvaluateFormulaAsync(paramValue))?.ToString();
            
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return null;
            }

            if (bool.TryParse(strValue,out var result))
            {
                return result;
            }

            if (int.TryParse(strValue, out var intResult) && intResult is >= 0 and <= 1)
            {
                return intResult == 1;
            }

            var displayName = ResolveDisplayName(paramName);
            throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotValid"), displayName, strValue));
        }

        /// <summary>
        /// Required integer. For example, "12" gives 12, while "abc" or a null result throws
        /// ValueNotValid.
        /// </summary>
        public async Task<int> ResolveIntParamAsync(string paramName, object paramValue, IServerCommandExecuteContext dataContext)
        {
            var strValue = (await dataContext.EvaluateFormulaAsync(paramValue))?.ToString();
            
            if (!int.TryParse(strValue,out var result))
            {
                var displayName = ResolveDisplayName(paramName);
                throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotValid"), displayName, strValue));
            }
            return result;
        }
        /// <summary>
        /// Returns the evaluated text as it is, untrimmed. Null or whitespace-only text throws
        /// ValueNotNullOrEmpty.
        /// </summary>
        public async Task<string> ResolveNotNullStrParamAsync(string paramName,object paramValue, IServerCommandExecuteContext dataContext)
        {
            var strValue = (await dataContext.EvaluateFormulaAsync(paramValue))?.ToString();
            if (strValue == null || string.IsNullOrWhiteSpace(strValue))
            {
                var displayName = ResolveDisplayName(paramName);
                throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotNullOrEmpty"), displayName));
            }
            return strValue;
        }

        /// <summary>
        /// Blank text gives null. Any other text must parse as an int, or the method throws.
        /// </summary>
        public async Task<int?> ResolveNullableIntParamAsync(string paramName, object paramValue, IServerCommandExecuteContext dataContext)
        {
            var strValue = (await dataContext.EvaluateFormulaAsync(paramValue))?.ToString();
            
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return null;
            }
            
            if (!int.TryParse(strValue,out var result))
            {
                var displayName = ResolveDisplayName(paramName);
                throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotValid"), displayName, strValue));
            }
            return result;
        }


        /// <summary>
        /// Parses a comma-separated id list. Empty entries are dropped and int.TryParse allows
        /// surrounding spaces, so "3,,5" and "3, 5" both give [3, 5]; duplicates are kept. With
        /// nullable false, null or empty text throws ValueNotNullOrEmpty, while "  " survives the
        /// split as one entry and fails with ValueNotValid. The first bad entry aborts the whole
        /// list.
        /// </summary>
        public async Task<List<int>> ResolveIntParamsAsync(string paramName, object paramValue, IServerCommandExecuteContext dataContext, bool nullable = false)
        {
            var evaluateValue = (await dataContext.EvaluateFormulaAsync(paramValue))?.ToString();
            // With nullable true, blank input returns null, so callers must handle a null list.
            if (nullable && string.IsNullOrWhiteSpace(evaluateValue))
            {
                return null;
            }
            var strArray = evaluateValue?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var displayName = ResolveDisplayName(paramName);
            if (strArray == null || strArray.Length == 0)
            {
                throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotNullOrEmpty"), displayName));
            }

            var resolveIntParams = new List<int>(strArray.Length);
            foreach (var str in strArray)
            {
                if (int.TryParse(str, out var result))
                {
                    resolveIntParams.Add(result);
                }
                else
                {
                    throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotValid"), displayName, str));
                }
            }

            if (!resolveIntParams.Any())
            {
                throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotNullOrEmpty"), displayName));
            }

            return resolveIntParams;
        }

        /// <summary>
        /// Splits the same way as ResolveIntParamsAsync but does not parse or trim, so "a, b" gives
        /// "a" and " b".
        /// </summary>
        public async Task<List<string>> ResolveStrParamsAsync(string paramName, object paramValue, IServerCommandExecuteContext dataContext, bool nullable = false)
        {
            var evaluateValue = (await dataContext.EvaluateFormulaAsync(paramValue))?.ToString();
            if (nullable && string.IsNullOrWhiteSpace(evaluateValue))
            {
                return null;
            }

            var strArray = evaluateValue?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArray == null || strArray.Length == 0)
            {
                var displayName = ResolveDisplayName(paramName);
                throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotNullOrEmpty"), displayName));
            }

            return strArray.ToList();
        }

        /// <summary>
        /// The paramName must equal the operator's property name, such as "OrganizationId".
        /// Otherwise the raw name appears in error messages.
        /// </summary>
        private string ResolveDisplayName(string name)
        {
            var localizeDisplayNameAttribute = ResolveAttribute<ResourcesDisplayNameAttribute>(name);
            if (localizeDisplayNameAttribute != null)
            {
                return localizeDisplayNameAttribute.DisplayName;
            }
            return name;
        }

        /// <summary>
        /// Looks up a public instance property of the current CommandOperator by exact,
        /// case-sensitive name. Returns null when no such property exists.
        /// </summary>
        private T ResolveAttribute<T>(string propertyName) where T:System.Attribute
        {
            var property = CommandOperator.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).FirstOrDefault(p => p.Name == propertyName);
            if (property == null)
            {
                return null;
            }
            return property.GetCustomAttribute<T>();
        }


        /// <summary>
        /// Maps text to an enum value. A numeric string equal to a member's value wins first.
        /// Otherwise the '|'-separated resource text is searched culture by culture, in
        /// SupportedCulture order, and the i-th entry maps to the i-th member in ascending value
        /// order, so resource entries must follow that order. Matching is a case-insensitive
        /// substring test, so the first entry found anywhere inside paramValue wins.
        /// </summary>
        public T ResolveEnumValueByResource<T>(string paramName,string paramValue, string resourceName = null) where T: struct,System.Enum
        {
            var displayName = ResolveDisplayName(paramName);
            if (string.IsNullOrWhiteSpace(paramValue))
            {
                throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotNullOrEmpty"), displayName));
            }

            // Without an explicit resource name, the key comes from the SRFormulaPropertyAttribute
            // on the operator property named paramName. For Mode, that key is
            // "ImportFromExcelCommand_Modes".
            if (string.IsNullOrWhiteSpace(resourceName))
            {
                var srAttribute = ResolveAttribute<SRFormulaPropertyAttribute>(paramName);
                resourceName = srAttribute.SRRecommendedValues;
            }
            // Sorting puts the members in value order, so list index i lines up with the i-th
            // resource entry.
            var operationList = System.Enum.GetValues<T>().OrderBy(p=>p).ToList();
            
            
            if (int.TryParse(paramValue, out var intValue))
            {
                foreach (var operationType in operationList)
                {
                    if (intValue == (int)(object)operationType)
                    {
                        return operationType;
                    }
                }
            }

            foreach (var cultureInfo in ResourceHelper.SupportedCulture.Value)
            {
                // Reads the resource for each culture in turn, regardless of the current UI
                // culture, so text typed in any supported language resolves.
                var strValues = Resource.ResourceManager.GetString(resourceName,cultureInfo);
                if (string.IsNullOrWhiteSpace(strValues))
                {
                    // A culture that has no such resource is skipped.
                    continue;
                }
                var strValueArray = strValues.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strValueArray.Length; i++)
                {
                    if (paramValue.Contains(strValueArray[i], StringComparison.OrdinalIgnoreCase))
                    {
                        return operationList[i];
                    }
                }
            }


            throw new Exception(string.Format(GetPluginResource("Parameter_ValueNotValid"), displayName, paramValue));
        }

    }
}
