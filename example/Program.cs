// The start: does the host's part for one plug-in. It loads the plug-in's assembly, creates the
// named class, sets its properties from a JSON file and runs its entry, then prints the result and
// the parameters it set as JSON.
//   run <Assembly> <Namespace.Type> <properties.json>
// A "$parameters" object in the JSON seeds the context's parameters, which "=Name" formulas read.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        if (args.Length < 4 || args[0] != "run")
        {
            Console.Error.WriteLine("usage: run <Assembly> <Namespace.Type> <properties.json>");
            return 2;
        }
        var type = Assembly.Load(args[1]).GetType(args[2], true);
        var json = JObject.Parse(File.ReadAllText(args[3]));
        var context = new ServerCommandExecuteContext();
        if (json["$parameters"] is JObject seed)
        {
            foreach (var item in seed) context.Parameters[item.Key] = item.Value.ToObject<object>();
            json.Remove("$parameters");
        }
        var command = (ICommandExecutableInServerSideAsync)Activator.CreateInstance(type);
        SetProperties(command, json);
        var result = await command.ExecuteAsync(context);
        Console.WriteLine(JsonConvert.SerializeObject(new { Result = result, context.Parameters, Log = context.LogLines }, Formatting.Indented));
        return 0;
    }

    public static void SetProperties(object target, JObject json)
    {
        foreach (var item in json)
        {
            var property = target.GetType().GetProperty(item.Key) ?? throw new ArgumentException("No property " + item.Key);
            property.SetValue(target, item.Value.ToObject(property.PropertyType));
        }
    }
}
