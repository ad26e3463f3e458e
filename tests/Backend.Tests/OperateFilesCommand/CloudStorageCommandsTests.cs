/*
 * Runs the cloud storage commands end to end against a service started over a temporary folder,
 * with the context's user service URL pointed at it. Every test starts from the state
 * InitializeAsync sets up: a local a.txt holding "hello", uploaded to /docs in the storage type
 * main. The commands take cloud paths rooted at /. Assertions read the files on disk through
 * Cloud, which maps them under the folder's cloud/main.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using OperateFilesCommand;
using OperateFilesCommand.CloudStorage;
using UserService;
using Xunit;

namespace Backend.Tests
{
    // The cloud commands against the stand-in user service, over a local folder.
    public class CloudStorageCommandsTests : IAsyncLifetime
    {
        /// <summary>
        /// Each test gets its own temporary directory, and DisposeAsync deletes it recursively.
        /// </summary>
        readonly string _dir = Directory.CreateTempSubdirectory("cloud").FullName;
        readonly ServerCommandExecuteContext _context = new ServerCommandExecuteContext();
        CloudStorageService _service;

        /// <summary>
        /// For example, docs/a.txt maps to &lt;temp&gt;/cloud/main/docs/a.txt. Callers pass no
        /// leading slash, because Path.Combine would otherwise treat the path as rooted and drop
        /// the earlier parts.
        /// </summary>
        string Cloud(string path) => Path.Combine(_dir, "cloud", "main", path);

        public async Task InitializeAsync()
        {
            _service = await CloudStorageService.StartAsync(Path.Combine(_dir, "cloud"));
            // The URL is set before the upload below, which is the first command to run.
            _context.UserInfos.UserServiceURL = _service.Url;
            File.WriteAllText(Path.Combine(_dir, "a.txt"), "hello");
            await new UploadFileToCloudStorageCommand { Type = "main", FilePath = Path.Combine(_dir, "a.txt"), TargetFolderPath = "/docs" }.ExecuteAsync(_context);
        }

        public async Task DisposeAsync()
        {
            // Stops the service first, then removes the whole temporary tree.
            await _service.DisposeAsync();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task UploadThenDownloadToTheServer()
        {
            Assert.Equal("hello", File.ReadAllText(Cloud("docs/a.txt")));
            await new DownloadCloudFileToServer { Type = "main", FilePath = "/docs/a.txt", LocalFolderPath = Path.Combine(_dir, "back") }.ExecuteAsync(_context);
            Assert.Equal("hello", File.ReadAllText(Path.Combine(_dir, "back", "a.txt")));
        }

        [Fact]
        public async Task CopyMoveRenameAndDeleteAFile()
        {
            // Copy keeps the file name, so /copy/a.txt exists for the move. The move then takes it
            // out of /copy, which the check below confirms.
            await new OperateFilesCommand.CloudStorage.CopyFileCommand { Type = "main", FilePath = "/docs/a.txt", TargetFolderPath = "/copy" }.ExecuteAsync(_context);
            await new OperateFilesCommand.CloudStorage.MoveFileCommand { Type = "main", FilePath = "/copy/a.txt", TargetFolderPath = "/moved" }.ExecuteAsync(_context);
            await new OperateFilesCommand.CloudStorage.RenameFileCommand { Type = "main", FilePath = "/moved/a.txt", NewName = "b.txt" }.ExecuteAsync(_context);
            Assert.True(File.Exists(Cloud("moved/b.txt")));
            Assert.False(File.Exists(Cloud("copy/a.txt")));
            await new OperateFilesCommand.CloudStorage.DeleteFileCommand { Type = "main", FilePath = "/moved/b.txt" }.ExecuteAsync(_context);
            Assert.False(File.Exists(Cloud("moved/b.txt")));
        }

        [Fact]
        public async Task FoldersAreCreatedListedAndDeletedButNotTheRoot()
        {
            await new OperateFilesCommand.CloudStorage.CreateFolderCommand { Type = "main", FolderPath = "/new" }.ExecuteAsync(_context);
            Assert.True(Directory.Exists(Cloud("new")));
            // A recursive listing from the root returns only files, so the empty /new folder adds
            // nothing and the single entry is /docs/a.txt. Spaces and line breaks are stripped so
            // that formatting does not affect the comparison.
            await new OperateFilesCommand.CloudStorage.GetFilesFromFolderCommand { Type = "main", FolderPath = "/", IncludeSubFolder = true, ToParameterName = "Files" }.ExecuteAsync(_context);
            Assert.Equal("[\"/docs/a.txt\"]", _context.Parameters["Files"].ToString().Replace(" ", "").Replace("\r", "").Replace("\n", ""));
            await new OperateFilesCommand.CloudStorage.DeleteFolderCommand { Type = "main", FolderPath = "/new" }.ExecuteAsync(_context);
            Assert.False(Directory.Exists(Cloud("new")));
            // Deleting the root throws a plain Exception that carries the resource message.
            var root = await Assert.ThrowsAsync<Exception>(() => new OperateFilesCommand.CloudStorage.DeleteFolderCommand { Type = "main", FolderPath = "/" }.ExecuteAsync(_context));
            Assert.Equal(OperateFilesCommand.Properties.Resources.CannotBeTheRootPath, root.Message);
        }

        [Fact]
        public async Task FileInformationAndAMissingFile()
        {
            await new OperateFilesCommand.CloudStorage.GetFileInformation { Type = "main", FilePath = "/docs/a.txt", FileInfomationType = FileInfomationType.FileSize, ToParameterName = "Size" }.ExecuteAsync(_context);
            // The size comes back as a long: five bytes for "hello".
            Assert.Equal(5L, _context.Parameters["Size"]);
            var e = await Assert.ThrowsAsync<Exception>(() => new OperateFilesCommand.CloudStorage.DeleteFileCommand { Type = "main", FilePath = "/nope.txt" }.ExecuteAsync(_context));
            // A missing file surfaces the service's error text in the exception message.
            Assert.Contains("No such file", e.Message);
        }
    }
}
