// Stand-in for the host's SDK: the server-side command context that the host hands to
// ExecuteAsync, and its plain run-time implementation that the example and the tests use.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GrapeCity.Forguncy.Commands
{
    public interface IServerCommandExecuteContext
    {
        Dictionary<string, object> Parameters { get; }
        Task<object> EvaluateFormulaAsync(object formula);
        ILogger Log { get; }
        string AppBaseUrl { get; }
    }

    public interface ILogger
    {
        void AppendLine(string message);
        void AppendLine(string format, params object[] args);
    }

    public class ServerCommandExecuteContext : IServerCommandExecuteContext, ILogger
    {
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public ILogger Log => this;

        public string AppBaseUrl { get; set; } = "http://127.0.0.1/";

        public List<string> LogLines { get; } = new List<string>();

        /// <summary>A value is returned as it is; a string "=Name" reads parameter Name.</summary>
        public virtual Task<object> EvaluateFormulaAsync(object formula)
        {
            if (formula is string text && text.StartsWith("=") && text.Length > 1)
            {
                Parameters.TryGetValue(text.Substring(1).Trim(), out var value);
                return Task.FromResult(value);
            }
            return Task.FromResult(formula);
        }

        public void AppendLine(string message) => LogLines.Add(message);

        public void AppendLine(string format, params object[] args) => LogLines.Add(string.Format(format, args));
    }
}
