// Stand-in for the host's user service, which cannot be had here: it serves the ten
// /CloudStorageProviderCommand/{Method} routes that the cloud storage commands call, on 127.0.0.1.
// Each storage (the Base64 AuthorizationName header) is a folder under the root; the file work is
// real. A path that is not there gives Result=false with a message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UserService
{
    public sealed class CloudStorageService : IAsyncDisposable
    {
        private readonly WebApplication _app;
        private readonly string _root;

        private CloudStorageService(WebApplication app, string root)
        {
            _app = app;
            _root = root;
        }

        /// <summary>The service's base URL, as the host's UserServiceURL.</summary>
        public string Url => _app.Urls.First();

        public static async Task<CloudStorageService> StartAsync(string rootFolder)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            var service = new CloudStorageService(builder.Build(), Path.GetFullPath(rootFolder));
            service._app.MapPost("/CloudStorageProviderCommand/{method}", service.HandleAsync);
            await service._app.StartAsync();
            return service;
        }

        public ValueTask DisposeAsync() => _app.DisposeAsync();

        private async Task HandleAsync(HttpContext context, string method)
        {
            var storage = Encoding.UTF8.GetString(Convert.FromBase64String(context.Request.Headers["AuthorizationName"].ToString()));
            var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
            object result;
            try
            {
                var value = Run(Path.Combine(_root, storage), method, body);
                result = new { Result = true, Message = (string)null, Properties = new Dictionary<string, object> { ["Value"] = value } };
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                result = new { Result = false, e.Message, Properties = (object)null };
            }
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(JsonConvert.SerializeObject(result));
        }

        private static object Run(string storage, string method, JObject body)
        {
            Directory.CreateDirectory(storage);
            string Cloud(string key)
            {
                var full = Path.GetFullPath(Path.Combine(storage, ((string)body[key] ?? "").Replace('\\', '/').TrimStart('/')));
                if (!full.StartsWith(Path.GetFullPath(storage))) throw new ArgumentException("The path is outside the storage: " + body[key]);
                return full;
            }
            string Existing(string path) => File.Exists(path) ? path : throw new FileNotFoundException("No such file: " + path);
            string Into(string folder, string file) { Directory.CreateDirectory(folder); return Path.Combine(folder, Path.GetFileName(file)); }

            switch (method)
            {
                case "UploadFile":
                    var local = Existing((string)body["LocalFilePath"]);
                    File.Copy(local, Into(Cloud("FolderPath"), local), true);
                    return null;
                case "DownloadFile":
                    var source = Existing(Cloud("Path"));
                    File.Copy(source, Into((string)body["LocalFolderPath"], source), true);
                    return null;
                case "CopyFile":
                    source = Existing(Cloud("Path"));
                    File.Copy(source, Into(Cloud("TargetPath"), source), true);
                    return null;
                case "MoveFile":
                    source = Existing(Cloud("Path"));
                    File.Move(source, Into(Cloud("NewPath"), source));
                    return null;
                case "RenameFile":
                    source = Existing(Cloud("Path"));
                    File.Move(source, Path.Combine(Path.GetDirectoryName(source), (string)body["NewName"]));
                    return null;
                case "DeleteFile":
                    File.Delete(Existing(Cloud("Path")));
                    return null;
                case "CreateFolder":
                    Directory.CreateDirectory(Cloud("Path"));
                    return null;
                case "DeleteFolder":
                    var folder = Cloud("Path");
                    if (!Directory.Exists(folder)) throw new DirectoryNotFoundException("No such folder: " + folder);
                    Directory.Delete(folder, true);
                    return null;
                case "GetFileInformation":
                    return Information(Cloud("Path"), body["Type"]?.ToString());
                case "GetFilesFromFolder":
                    folder = Cloud("FolderPath");
                    if (!Directory.Exists(folder)) throw new DirectoryNotFoundException("No such folder: " + folder);
                    var option = (bool?)body["IncludeSubFolder"] == true ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                    return Directory.GetFiles(folder, "*", option).Select(f => "/" + Path.GetRelativePath(storage, f).Replace('\\', '/')).ToList();
                default:
                    throw new ArgumentException("No such method: " + method);
            }
        }

        /// <summary>One detail of a file; the type is the command's FileInfomationType, by name or number.</summary>
        private static object Information(string path, string type)
        {
            var names = new[] { "FileName", "FileExtension", "FolderPath", "CreateDateTime", "LastModifyDateTime", "Exist", "FileSize" };
            var name = int.TryParse(type, out var index) && index >= 0 && index < names.Length ? names[index] : type;
            if (name == "Exist") return File.Exists(path);
            var info = new FileInfo(path);
            if (!info.Exists) throw new FileNotFoundException("No such file: " + path);
            return name switch
            {
                "FileName" => info.Name,
                "FileExtension" => info.Extension,
                "FolderPath" => info.DirectoryName,
                "CreateDateTime" => info.CreationTime,
                "LastModifyDateTime" => info.LastWriteTime,
                "FileSize" => info.Length,
                _ => throw new ArgumentException("No such information: " + type),
            };
        }
    }
}
