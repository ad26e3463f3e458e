// Stand-in for the host's SDK: the server-side command context that the host hands to
// ExecuteAsync, and its plain run-time implementation that the example and the tests use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.ServerApi;
using Microsoft.AspNetCore.Http;
using ServerDesignerCommon.Services;

namespace GrapeCity.Forguncy.Commands
{
    public interface IServerCommandExecuteContext
    {
        Dictionary<string, object> Parameters { get; }
        Task<object> EvaluateFormulaAsync(object formula);
        Task LoginAsync(string userName, bool rememberMe);
        Task<object> EvaluateFormulaInContentAsync(string content, Dictionary<string, object> extraParameters);
        Task<string> ReplaceKeyWordAsync(string text);
        ILogger Log { get; }
        string AppBaseUrl { get; }
        HttpContext Context { get; }
        ICacheService CacheService { get; }
        IUserInfos UserInfos { get; }
        IServiceProvider ServiceProvider { get; }
    }

    public interface ILogger
    {
        void AppendLine(string message);
        void AppendLine(string format, params object[] args);
    }

    public class ServerCommandExecuteContext : IServerCommandExecuteContext, ILogger, IServiceProvider
    {
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public ILogger Log => this;

        public string AppBaseUrl { get; set; } = "http://127.0.0.1/";

        public List<string> LogLines { get; } = new List<string>();

        public HttpContext Context { get; set; } = new DefaultHttpContext();

        public ICacheService CacheService { get; set; } = new MemoryCacheService();

        public UserInfos UserInfos { get; set; } = new UserInfos();
        IUserInfos IServerCommandExecuteContext.UserInfos => UserInfos;

        /// <summary>Where attachment files stand on the server.</summary>
        public string UploadFolder { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "backend-upload");

        public IServiceProvider ServiceProvider => this;

        public object GetService(Type serviceType) =>
            serviceType == typeof(IServerFileService) ? new ServerFileService(UploadFolder) : null;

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

        /// <summary>Text with formulas in it: each {=Name} becomes parameter Name's value.</summary>
        public virtual Task<object> EvaluateFormulaInContentAsync(string content, Dictionary<string, object> extraParameters)
        {
            if (content == null) return Task.FromResult<object>(null);
            var result = System.Text.RegularExpressions.Regex.Replace(content, @"\{=\s*([^{}]+?)\s*\}", match =>
            {
                var name = match.Groups[1].Value;
                object value = null;
                if (extraParameters?.TryGetValue(name, out value) != true) Parameters.TryGetValue(name, out value);
                return value?.ToString() ?? "";
            });
            return Task.FromResult<object>(result);
        }

        /// <summary>The host's keywords belong to its pages; none stands in this text, so it is kept.</summary>
        public virtual Task<string> ReplaceKeyWordAsync(string text) => Task.FromResult(text);

        /// <summary>The user the last LoginAsync signed in.</summary>
        public string LoggedInUser { get; set; }

        public Task LoginAsync(string userName, bool rememberMe)
        {
            LoggedInUser = userName;
            return Task.CompletedTask;
        }

        public void AppendLine(string message) => LogLines.Add(message);

        public void AppendLine(string format, params object[] args) => LogLines.Add(string.Format(format, args));
    }
}

namespace GrapeCity.Forguncy.ServerApi
{
    public interface ICacheService
    {
        void Add(string key, object value, TimeSpan expiration);
        bool Exists(string key);
        void Remove(string key);
    }

    /// <summary>Plain in-memory cache; an entry past its time counts as gone.</summary>
    public class MemoryCacheService : ICacheService
    {
        private readonly Dictionary<string, (object Value, DateTime Until)> _items = new Dictionary<string, (object, DateTime)>();

        public void Add(string key, object value, TimeSpan expiration) => _items[key] = (value, DateTime.UtcNow + expiration);

        public bool Exists(string key) => _items.TryGetValue(key, out var item) && item.Until > DateTime.UtcNow;

        public void Remove(string key) => _items.Remove(key);

        public object Get(string key) => Exists(key) ? _items[key].Value : null;
    }

}

namespace ServerDesignerCommon.Services
{
    public interface IServerFileService
    {
        IEnumerable<string> GetFilesFromAttachmentValue(string attachmentValue);
    }

    /// <summary>
    /// Stand-in for the host's file service. An attachment field holds the stored file names
    /// joined by '|'; each name is taken as a file in the upload folder, and its full path given.
    /// </summary>
    public class ServerFileService : IServerFileService
    {
        private readonly string _uploadFolder;

        public ServerFileService(string uploadFolder) { _uploadFolder = uploadFolder; }

        public IEnumerable<string> GetFilesFromAttachmentValue(string attachmentValue) =>
            (attachmentValue ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(name => System.IO.Path.Combine(_uploadFolder, name));
    }
}

namespace Forguncy.Common
{
    public static class FileUtilities
    {
        /// <summary>A name the host made unique: a GUID and '_' before the user's own name.</summary>
        public static bool IsUniqueFileName(string fileName) =>
            fileName != null && fileName.Length > 37 && fileName[36] == '_' && Guid.TryParse(fileName.Substring(0, 36), out _);

        public static void EnsureExistFolder(string folder)
        {
            if (!string.IsNullOrEmpty(folder) && !System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
        }
    }
}

namespace Forguncy.Commands
{
    // The host's command namespace, opened by the plug-ins' using lines.
    internal static class NamespaceAnchor { }
}
