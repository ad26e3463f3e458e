/*
 * Base class for commands that call a cloud storage provider service through the user service,
 * plus input checks for names and paths. SendRequestAsync builds the URL from the user service
 * address and a method name, labels the request with the Base64 form of the selected Type, and
 * sends a JSON body. It turns a failed HTTP status, or a reply whose Result flag is false, into an
 * exception. The checks build on each other: PathChecker splits a path and passes each segment to
 * FileNameChecker, which first calls EmptyChecker.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace OperateFilesCommand
{
    public abstract class CloudStorageCommandBase : FileOperateCommandBase
    {
        /// <summary>
        /// 云存储类型
        /// </summary>
        [OrderWeight(-1)]
        [ResourcesDisplayName("OperateFilesCommand_Type")]
        [ResourcesDescription("CloudStorage_Type_Desc")]
        public string Type { get; set; }

        /// <summary>
        /// Returns the parsed reply only when both the HTTP status and the reply's Result flag show
        /// success; every other outcome throws, so callers can use the result without checking it
        /// again.
        /// </summary>
        public async Task<ResultDataBase> SendRequestAsync(IServerCommandExecuteContext dataContext, HttpMethod method, string methodName, object content = null)
        {
            var url = dataContext.UserInfos.UserServiceURL + "/CloudStorageProviderCommand/" + methodName;
            HttpRequestMessage request = new HttpRequestMessage(method, url);
            // The header carries the UTF-8 bytes of Type in Base64, so "abc" becomes "YWJj"; a
            // null Type makes Encoding.GetBytes throw before anything is sent.
            request.Headers.Add("AuthorizationName", Convert.ToBase64String(Encoding.UTF8.GetBytes(this.Type)));
            CommonUtilities.Log.ContextHeaderUtils.AddContextId(request);
            // A null content is serialized as the JSON text null, so every request has a body.
            request.Content = new JsonContent(content);
            var response = await HttpClientHelper.Client.SendAsync(request);
            if (!response.IsSuccessStatusCode)
            {
                using StreamReader sr = new StreamReader(await response.Content.ReadAsStreamAsync());
                // The message joins the status code and the raw response body, such as "NotFound "
                // followed by the body text.
                throw new Exception($"{response.StatusCode} {await sr.ReadToEndAsync()}");
            }

            var result = JsonConvert.DeserializeObject<ResultDataBase>(await response.Content.ReadAsStringAsync());
            if (!result.Result)
            {
                throw new Exception(result.Message);
            }

            return result;
        }

        /// <summary>
        /// Characters rejected in a single name; when ignoreSlash is set, FileNameChecker drops the
        /// two slashes and keeps the other seven.
        /// </summary>
        static readonly char[] InvalidFileNameChars = new char[] { '\\', '/', ':', '*', '?', '\"', '<', '>', '|' };

        static string TrimEndColon(string str)
        {
            // Strips trailing ASCII colons and then trailing full-width colons from a label, so
            // "Path:" and "路径：" lose their colon before they go into error messages.
            return str.TrimEnd(':').TrimEnd('：');
        }

        protected void EmptyChecker(string value, string propertyDisplayName)
        {
            propertyDisplayName = TrimEndColon(propertyDisplayName);
            // Null, empty and whitespace-only values all fail, and the cleaned display name goes
            // into the localized message.
            if (string.IsNullOrWhiteSpace(value?.ToString()))
            {
                throw new Exception(string.Format(GetPluginResource("Empty_Checker"), propertyDisplayName));
            }
        }

        protected void FileNameChecker(string value, string propertyDisplayName, bool ignoreSlash = false)
        {
            propertyDisplayName = TrimEndColon(propertyDisplayName);
            EmptyChecker(value, propertyDisplayName);
            // 当缺省状态下，IndexOfAny方法查找"."时，文件名会为空。
            if (value.All(item => item == '.'))
            {
                throw new Exception(string.Format(GetPluginResource("InvalidPath")));
            }
            // With ignoreSlash the rule set holds 7 characters, because PathChecker has already
            // split on both slashes.
            var rule = ignoreSlash ? InvalidFileNameChars.Where(item => item != '\\' && item != '/').ToArray() : InvalidFileNameChars;
            if (value.IndexOfAny(rule) != -1)
            {
                // The message ends with the rejected characters separated by spaces, so users can
                // see which ones are not allowed.
                throw new Exception(GetPluginResource("Path_Checker") + string.Join(" ", rule));
            }
        }

        /// <summary>
        /// 验证是否为一个合法的路径
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="propertyDisplayName">对应的属性显示名</param>
        /// <param name="allowRootPath">是否允许根目录路径</param>
        /// <exception cref="Exception"></exception>
        protected void PathChecker(string value, string propertyDisplayName, bool allowRootPath = true)
        {
            propertyDisplayName = TrimEndColon(propertyDisplayName);
            EmptyChecker(value, propertyDisplayName);
            // Both slash kinds act as separators and empty pieces are dropped, so "a//b\c" gives
            // ["a","b","c"] and "/" or "\\" gives no segments, which is what counts as the root.
            var split = value.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);

            // A path made only of separators has zero segments and is refused when allowRootPath
            // is false.
            if (!allowRootPath && split.Length == 0)
            {
                throw new Exception(string.Format(GetPluginResource("CannotBeTheRootPath"), propertyDisplayName));
            }

            foreach (var item in split)
            {
                // Each segment is checked as a name, so a ".." segment or a segment with ':' makes
                // the whole path invalid.
                FileNameChecker(item, propertyDisplayName, true);
            }
        }

        /// <summary>
        /// Unlike the two-parameter check in FileOperateCommandBase, this version has no empty-path
        /// message; it only reports a missing file, with its full path.
        /// </summary>
        protected void CheckFileExist(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(string.Format(GetPluginResource("CantFindFile"), Path.GetFullPath(filePath)), Path.GetFullPath(filePath));
            }
        }
    }
}
