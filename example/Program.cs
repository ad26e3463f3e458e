// The start: does the host's part for one plug-in. It loads the plug-in's assembly, creates the
// named class, sets its properties from a JSON file and runs its entry, then prints the result and
// the parameters it set as JSON.
//   run <Assembly> <Namespace.Type> <properties.json>
//   call <Assembly> <Namespace.Type> <ctor-args.json> <Method> <args.json>
// A "$parameters" object in the JSON seeds the context's parameters, which "=Name" formulas read;
// "$method" sets the HTTP request's method. run starts the stand-in user service over the folder
// BACKEND_CLOUD_FOLDER (default: a folder in the temp folder) and points UserServiceURL at it, and
// keeps the stand-in user store in the file BACKEND_USER_STORE (default: in the temp folder) from
// one run to the next. A "$type" in a property's JSON names the class it holds.
// call creates the object with the JSON array of constructor arguments, sets the contexts the host
// sets on a database wrapper, calls the method with the JSON array of arguments and prints what it
// gives. A table argument is {"TableName": …, "Columns": {"Name": "System.String", …}, "Rows": […]}.
// The constructor arguments may be a JSON object instead: its "$args" array (none when absent) is
// handed to the constructor, its other keys are set as properties, and the object is printed after
// the result. An argument may name its class by "$type" too (a builder context, an upgrade context).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserService;

public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        if (args.Length < 4 || args[0] != "run" && (args[0] != "call" || args.Length < 6))
        {
            Console.Error.WriteLine("usage: run <Assembly> <Namespace.Type> <properties.json>");
            Console.Error.WriteLine("       call <Assembly> <Namespace.Type> <ctor-args.json> <Method> <args.json>");
            return 2;
        }
        var type = Assembly.Load(args[1]).GetType(args[2], true);
        if (args[0] == "call")
        {
            var ctorJson = JToken.Parse(File.ReadAllText(args[3]));
            var ctorArguments = ctorJson as JArray ?? (JArray)ctorJson["$args"] ?? new JArray();
            var target = Activator.CreateInstance(type, type.GetConstructors().Where(c => Fits(c, ctorArguments.Count)).Select(c => Convert(ctorArguments, c)).First(v => v != null));
            SetHostContexts(target);
            if (ctorJson is JObject properties)
            {
                properties.Remove("$args");
                SetProperties(target, properties);
            }
            var arguments = JArray.Parse(File.ReadAllText(args[5]));
            var (method, values) = type.GetMethods().Where(m => m.Name == args[4] && Fits(m, arguments.Count))
                .Select(m => (m, Convert(arguments, m))).First(c => c.Item2 != null);
            var value = method.Invoke(target, values);
            if (value is Task task)
            {
                await task;
                value = method.ReturnType.IsGenericType ? task.GetType().GetProperty("Result").GetValue(task) : null;
            }
            Console.WriteLine(JsonConvert.SerializeObject(value, Formatting.Indented, Printed));
            if (ctorJson is JObject) Console.WriteLine(JsonConvert.SerializeObject(target, Formatting.Indented, Printed));
            return 0;
        }
        var json = JObject.Parse(File.ReadAllText(args[3]));
        var context = new ServerCommandExecuteContext();
        if (json["$parameters"] is JObject seed)
        {
            foreach (var item in seed) context.Parameters[item.Key] = item.Value.ToObject<object>();
            json.Remove("$parameters");
        }
        context.Context.Request.Method = (string)json["$method"] ?? "GET";
        json.Remove("$method");
        var body = new MemoryStream();
        context.Context.Response.Body = body;
        await using var userService = await CloudStorageService.StartAsync(Environment.GetEnvironmentVariable("BACKEND_CLOUD_FOLDER") ?? Path.Combine(Path.GetTempPath(), "backend-cloud"));
        context.UserInfos.UserServiceURL = userService.Url;

        var userStore = Environment.GetEnvironmentVariable("BACKEND_USER_STORE") ?? Path.Combine(Path.GetTempPath(), "backend-users.json");
        if (File.Exists(userStore)) await context.UserInfos.ImportFromExcelAsync(userStore, 1);

        var command = (ICommandExecutableInServerSideAsync)Activator.CreateInstance(type);
        SetProperties(command, json);
        var result = await command.ExecuteAsync(context);
        await context.UserInfos.ExportToExcelAsync(userStore);
        var response = new { Headers = context.Context.Response.Headers.ToDictionary(h => h.Key, h => h.Value.ToString()), Body = System.Text.Encoding.UTF8.GetString(body.ToArray()) };
        Console.WriteLine(JsonConvert.SerializeObject(new { Result = result, context.Parameters, Response = response, Log = context.LogLines }, Formatting.Indented));
        return 0;
    }

    /// <summary>The contexts the host sets on a database wrapper after creating it.</summary>
    public static void SetHostContexts(object target)
    {
        var contexts = new (string, object)[]
        {
            ("Logs", new List<DatabaseHandleResult>()),
            ("SqlTranslatorContext", new SqlTranslatorContext()),
            ("AutoIDGeneratorContext", new AutoIDGeneratorContext()),
            ("DataBaseConfigContext", new DataBasePluginConfig()),
            ("LanguageContext", "en"),
        };
        foreach (var (name, value) in contexts)
        {
            var property = target.GetType().GetProperty(name);
            if (property?.CanWrite == true && property.PropertyType.IsInstanceOfType(value)) property.SetValue(target, value);
        }
    }

    private static bool Fits(MethodBase method, int count) =>
        method.GetParameters().Length >= count && method.GetParameters().Count(p => !p.IsOptional) <= count;

    /// <summary>The JSON arguments as the member's parameter types, optional ones left out taking
    /// their defaults; null where they do not convert. A column is {"ColumnName": …, "DataType": …}.</summary>
    public static object[] Convert(JArray arguments, MethodBase member)
    {
        try
        {
            return member.GetParameters().Select((parameter, i) => i >= arguments.Count ? parameter.DefaultValue
                : arguments[i].Type == JTokenType.Null ? null
                : parameter.ParameterType == typeof(DataTable) ? ToDataTable((JObject)arguments[i])
                : parameter.ParameterType == typeof(DataColumn) ? new DataColumn((string)arguments[i]["ColumnName"], Type.GetType((string)arguments[i]["DataType"]))
                : arguments[i].ToObject(parameter.ParameterType, Typed)).ToArray();
        }
        catch (Exception e) when (e is JsonException || e is InvalidCastException || e is ArgumentException)
        {
            return null;
        }
    }

    public static DataTable ToDataTable(JObject json)
    {
        var table = new DataTable((string)json["TableName"]);
        foreach (var column in (JObject)json["Columns"] ?? new JObject())
        {
            table.Columns.Add(column.Key, Type.GetType((string)column.Value));
        }
        foreach (JObject row in (JArray)json["Rows"] ?? new JArray())
        {
            var dataRow = table.NewRow();
            foreach (var cell in row) dataRow[cell.Key] = cell.Value.ToObject(table.Columns[cell.Key].DataType);
            table.Rows.Add(dataRow);
        }
        return table;
    }

    public static void SetProperties(object target, JObject json)
    {
        foreach (var item in json)
        {
            PropertyInfo property = null;
            for (var type = target.GetType(); property == null && type != null; type = type.BaseType)
            {
                property = type.GetProperty(item.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            }
            if (property == null) throw new ArgumentException("No property " + item.Key);
            property.SetValue(target, item.Value.ToObject(property.PropertyType, Typed));
        }
    }

    /// <summary>Reads JSON where "$type" names the class of a value.</summary>
    private static readonly JsonSerializer Typed = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, ContractResolver = new DesignerResolver() });

    /// <summary>Prints what a designer's objects hold, each object once.</summary>
    private static readonly JsonSerializerSettings Printed = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, ContractResolver = new DesignerResolver(), Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() } };

    /// <summary>Takes a designer class whose methods name WPF types, which cannot load here, by its
    /// properties alone.</summary>
    private class DesignerResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        protected override Newtonsoft.Json.Serialization.JsonObjectContract CreateObjectContract(Type objectType)
        {
            try
            {
                return base.CreateObjectContract(objectType);
            }
            catch (FileNotFoundException)
            {
                var contract = new Newtonsoft.Json.Serialization.JsonObjectContract(objectType) { DefaultCreator = () => Activator.CreateInstance(objectType) };
                foreach (var property in CreateProperties(objectType, MemberSerialization.OptOut)) contract.Properties.AddProperty(property);
                return contract;
            }
        }
    }
}
