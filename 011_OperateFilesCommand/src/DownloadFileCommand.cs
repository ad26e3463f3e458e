/*
 * Sends a server-side file to the client under a chosen download name. A POST request, from a page
 * button, gets a GUID-keyed temporary copy in the cache and redirect headers that point at the
 * download endpoint. A background task deletes the copy if the cache entry is still there after
 * 100 seconds. Any other request method streams the file straight into the response body as an
 * attachment.
 */
using System;
using System.IO;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Http;
using System.Text;

namespace OperateFilesCommand
{
    [OrderWeight(0)]
    [ResourcesCategory("OperateFilesCommand_File")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/download.png")]
    public class DownloadFileCommand : FileOperateCommandBase, ICommandExecutableInServerSideAsync
    {
        /// <summary>
        /// Narrows the base scope of Web and App down to Web only.
        /// </summary>
        public override CommandScope GetCommandScope()
        {
            return CommandScope.Web;
        }

        [FormulaProperty(CanSelectResource = false), Searchable, Required]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("File_Path_Desc")]
        public object FilePath { get; set; }

        [FormulaProperty, Searchable]
        [ResourcesDisplayName("DownloadFileCommand_DownloadFileName_DisplayName")]
        [ResourcesDescription("Download_Name_Desc")]
        public object DownloadFileName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)

        {

            var file = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            CheckFileExist(file);

            var downloadFileName = (await dataContext.EvaluateFormulaAsync(DownloadFileName))?.ToString();
            // An empty name falls back to the source file name; a name without an extension gets
            // the source's one, so "report" with "a.xlsx" becomes "report.xlsx".
            if (string.IsNullOrEmpty(downloadFileName))
            {
                downloadFileName = Path.GetFileName(file);
            }
            else if (string.IsNullOrEmpty(Path.GetExtension(downloadFileName)))
            {
                downloadFileName += Path.GetExtension(file);
            }

            //这是页面按钮调用命令走的逻辑
            if (dataContext.Context.Request.Method == "POST")
            {
                var guid = Guid.NewGuid().ToString();

                // The download reads a copy in the temp folder, so later changes to the source
                // file do not affect the pending download.
                var tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                File.Copy(file, tempFile, true);

                // The cache key is the GUID that goes into the redirect URL, and the entry maps it
                // to the temp copy's path.
                dataContext.CacheService.Add(guid, tempFile, TimeSpan.FromMinutes(100));
                // Not awaited, so the response returns at once while the deletion check runs in
                // the background.
                DeleteFileIfNotDownloadAsync(guid, tempFile, dataContext.CacheService);

                // The file name is URL-encoded because it travels as a query-string value.
                dataContext.Context.Response.Headers["fgc_redirect"] = "DownloadFile/DownloadForPlugin?guid=" + guid +
                                                                        "&fileName=" +
                                                                        HttpUtility.UrlEncode(downloadFileName);
                dataContext.Context.Response.Headers["fgc_redirect_name"] =
                    HttpUtility.UrlEncode(downloadFileName);

                return new ExecuteResult();
            }

            //这是服务端命令，主动下载文件的逻辑
            downloadFileName = GetDownloadFileName(downloadFileName);

            using (FileStream fileStream = File.OpenRead(file))
            {
                // Both filename and filename* carry the same percent-encoded name made by
                // GetDownloadFileName.
                dataContext.Context.Response.Headers["Content-Disposition"] =
                    "attachment; filename=\"" + downloadFileName + "\";" +
                    "filename*=utf-8''" + downloadFileName;

                dataContext.Context.Response.ContentType = "application/octet-stream";
                await fileStream.CopyToAsync(dataContext.Context.Response.Body);
            }

            // The response body already holds the file bytes, so the framework is told not to
            // write its own result into it.
            return new ExecuteResult() { AllowWriteResultToResponse = false };
        }

        private async Task DeleteFileIfNotDownloadAsync(string guid, string tempFile, GrapeCity.Forguncy.ServerApi.ICacheService cacheService)
        {
            // Waits 100 × 1000 ms, that is 100 seconds.
            await Task.Delay(100 * 1000);
            // If the GUID is still cached, the entry is removed and the temp copy is deleted, and
            // a warning is logged.
            if (cacheService.Exists(guid))
            {
                cacheService.Remove(guid);
                File.Delete(tempFile);
                GrapeCity.Forguncy.Log.Logger.Warning("[DeleteFileIfNotDownloadAsync] Delete temp file " + tempFile + ", no one download with in 100s");
            }
        }

        protected static string GetDownloadFileName(string fileName)
        {
            // Order matters: "my file+1,2.txt" encodes to "my+file%2b1%2c2.txt", then spaces
            // become "%20", then the real plus and comma come back, giving "my%20file+1,2.txt".
            // Turning "%2b" back into "+" before the space step would wrongly turn it into %20.
            fileName = HttpUtility.UrlEncode(fileName, Encoding.UTF8);
            fileName = fileName.Replace("+", "%20");
            fileName = fileName.Replace("%2b", "+");
            fileName = fileName.Replace("%2c", ",");
            return fileName;
        }

        public override string ToString()
        {
            return Properties.Resources.DownloadFileCommand_DisplayName;
        }
    }
}
