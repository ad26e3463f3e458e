/*
 * Tests for the file and folder commands, each run against a fresh temporary folder that Dispose
 * deletes with all its contents. xUnit builds a new instance for each test, so _dir and the
 * ServerCommandExecuteContext belong to one test only. Commands store their results in the
 * context's Parameters under the name given in ToParameterName. The download test also reads and
 * writes the context's HTTP request, response and cache. MakeFile creates any parent folders it
 * needs, so nested names such as f/deep/y.txt work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.ServerApi;
using OperateFilesCommand;
using Xunit;

namespace Backend.Tests
{
    public class LocalFileCommandsTests : IDisposable
    {
        /// <summary>
        /// CreateTempSubdirectory gives a new, uniquely named folder under the system temp path,
        /// prefixed with files.
        /// </summary>
        readonly string _dir = Directory.CreateTempSubdirectory("files").FullName;
        readonly ServerCommandExecuteContext _context = new ServerCommandExecuteContext();

        /// <summary>
        /// The recursive delete removes everything a test left, including subfolders and zip
        /// output.
        /// </summary>
        public void Dispose() => Directory.Delete(_dir, true);

        string MakeFile(string name, string text = "hello")
        {
            var path = Path.Combine(_dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public async Task CopyKeepsTheSourceAndAddsTheExtension()
        {
            var source = MakeFile("a.txt");
            // CopyFileName has no extension, so the source's .txt is added, giving out/b.txt in an
            // out folder that did not exist beforehand.
            await new CopyFileCommand { FilePath = source, TargetFolderPath = Path.Combine(_dir, "out"), CopyFileName = "b" }.ExecuteAsync(_context);
            Assert.True(File.Exists(source));
            Assert.Equal("hello", File.ReadAllText(Path.Combine(_dir, "out", "b.txt")));
        }

        [Fact]
        public async Task MoveDropsTheUniquePrefix()
        {
            // The name starts with a GUID and an underscore; the move is expected to strip that
            // prefix, leaving report.txt.
            var source = MakeFile(Guid.NewGuid() + "_report.txt");
            await new MoveFileCommand { FilePath = source, TargetFolderPath = Path.Combine(_dir, "out") }.ExecuteAsync(_context);
            Assert.False(File.Exists(source));
            Assert.True(File.Exists(Path.Combine(_dir, "out", "report.txt")));
        }

        [Fact]
        public async Task MissingSourcesGiveTheCommandsMessages()
        {
            var missing = Path.Combine(_dir, "nope.txt");
            var e = await Assert.ThrowsAsync<FileNotFoundException>(() => new DeleteFileCommand { FilePath = missing }.ExecuteAsync(_context));
            // The message is the CantFindFile resource formatted with the missing path.
            Assert.Equal(string.Format(OperateFilesCommand.Properties.Resources.CantFindFile, missing), e.Message);
            // A null source with a new name is refused by the validation, not by a null reference.
            var empty = await Assert.ThrowsAsync<Exception>(() => new CopyFileCommand { TargetFolderPath = _dir, CopyFileName = "b" }.ExecuteAsync(_context));
            // Only the start is checked, leaving room for text after the resource.
            Assert.StartsWith(OperateFilesCommand.Properties.Resources.FileOperation_Error_PropertyIsNull, empty.Message);
            // A move with a new name and no source is refused the same way; only the exception
            // type is checked.
            await Assert.ThrowsAsync<Exception>(() => new MoveFileCommand { TargetFolderPath = _dir, MoveFileName = "b" }.ExecuteAsync(_context));
        }

        [Fact]
        public async Task RenameAndDeleteWorkOnTheFile()
        {
            var source = MakeFile("a.txt");
            // NewName carries its own extension, and the file stays in the same folder.
            await new RenameFileCommand { FilePath = source, NewName = "c.txt" }.ExecuteAsync(_context);
            var renamed = Path.Combine(_dir, "c.txt");
            Assert.True(File.Exists(renamed));
            await new DeleteFileCommand { FilePath = renamed }.ExecuteAsync(_context);
            Assert.False(File.Exists(renamed));
        }

        [Theory]
        [InlineData(FileInfomationType.FileName, "a.txt")]
        [InlineData(FileInfomationType.FileSize, 5L)]
        [InlineData(FileInfomationType.Exist, true)]
        public async Task FileInformationGoesIntoTheVariable(FileInfomationType type, object expected)
        {
            await new GetFileInformation { FilePath = MakeFile("a.txt"), FileInfomationType = type, ToParameterName = "Info" }.ExecuteAsync(_context);
            Assert.Equal(expected, _context.Parameters["Info"]);
        }

        [Fact]
        public async Task SaveContentWritesTextBytesAndJson()
        {
            var path = Path.Combine(_dir, "sub", "s.txt");
            await new SaveContentToFileCommand { Content = "text", SavePath = path }.ExecuteAsync(_context);
            Assert.Equal("text", File.ReadAllText(path));
            await new SaveContentToFileCommand { Content = new byte[] { 65, 66 }, SavePath = path }.ExecuteAsync(_context);
            Assert.Equal("AB", File.ReadAllText(path));
            await new SaveContentToFileCommand { Content = new Dictionary<string, int> { ["a"] = 1 }, SavePath = path }.ExecuteAsync(_context);
            // Content that is neither text nor bytes is written as JSON, so a one-entry dictionary
            // becomes {"a":1}.
            Assert.Equal("{\"a\":1}", File.ReadAllText(path));
            // A content formula that reads the file it replaces still finds it.
            await new SaveContentToFileCommand { Content = "=Old", SavePath = path }.ExecuteAsync(new ReadingContext { Path = path });
            // The formula reads the old content and appends an exclamation mark, so the result
            // shows the content was evaluated before the file was overwritten.
            Assert.Equal("{\"a\":1}!", File.ReadAllText(path));
        }

        /// <summary>
        /// Answers the formula =Old with the file's current text plus an exclamation mark and
        /// passes every other formula to the base context.
        /// </summary>
        class ReadingContext : ServerCommandExecuteContext
        {
            public string Path;
            public override Task<object> EvaluateFormulaAsync(object formula) =>
                formula as string == "=Old" ? Task.FromResult<object>(File.ReadAllText(Path) + "!") : base.EvaluateFormulaAsync(formula);
        }

        [Fact]
        public async Task FoldersAreCreatedZippedListedAndDeleted()
        {
            var folder = Path.Combine(_dir, "f");
            await new CreateFolderCommand { FolderPath = folder }.ExecuteAsync(_context);
            // Two files are made after the folder command, one at the top level and one in a
            // nested folder.
            MakeFile("f/x.txt");
            MakeFile("f/deep/y.txt");
            await new GetFilesFromFolderCommand { FolderPath = folder, IncludeSubFolder = true, ToParameterName = "Files" }.ExecuteAsync(_context);
            // With IncludeSubFolder the nested file counts too, giving 2 paths in a List<string>.
            Assert.Equal(2, ((List<string>)_context.Parameters["Files"]).Count);
            var zip = Path.Combine(_dir, "z", "f.zip");
            await new ZipFolderCommand { FolderPath = folder, ZipfilePath = zip }.ExecuteAsync(_context);
            // The zip lands in a folder that did not exist beforehand and holds one entry per
            // file, 2 in all.
            Assert.Equal(2, ZipFile.OpenRead(zip).Entries.Count);
            await new DeleteFolderCommand { FolderPath = folder }.ExecuteAsync(_context);
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public async Task DownloadByPostCachesACopyElseStreamsTheFile()
        {
            var source = MakeFile("a.txt");
            // A POST request takes the redirect path: a copy's path is stored in the cache under a
            // GUID, and the fgc_redirect header names that GUID.
            _context.Context.Request.Method = "POST";
            await new DownloadFileCommand { FilePath = source, DownloadFileName = "my file" }.ExecuteAsync(_context);
            var redirect = _context.Context.Response.Headers["fgc_redirect"].ToString();
            // The download name had no extension, so it gains .txt, and the space is URL-encoded
            // as +.
            Assert.EndsWith("&fileName=my+file.txt", redirect);
            var guid = redirect.Split("guid=")[1].Split('&')[0];
            // The cached value is the path of a file whose content matches the source.
            Assert.Equal("hello", File.ReadAllText((string)((MemoryCacheService)_context.CacheService).Get(guid)));

            var body = new MemoryStream();
            _context.Context.Request.Method = "GET";
            _context.Context.Response.Body = body;
            var result = await new DownloadFileCommand { FilePath = source }.ExecuteAsync(_context);
            Assert.False(result.AllowWriteResultToResponse);
            // A GET streams the file straight into the response body, and the result tells the
            // host not to write its own result on top.
            Assert.Equal("hello", System.Text.Encoding.UTF8.GetString(body.ToArray()));
        }

        [Fact]
        public async Task AttachmentValueGivesServerFiles()
        {
            _context.UploadFolder = _dir;
            // The field value lists file names joined by |, each resolved against UploadFolder;
            // the files are never created, so none has to exist.
            await new GetFilesFromDatabase { FieldValue = "a.txt|b.png", ToParameterName = "Files" }.ExecuteAsync(_context);
            Assert.Equal(new[] { Path.Combine(_dir, "a.txt"), Path.Combine(_dir, "b.png") }, (List<string>)_context.Parameters["Files"]);
        }
    }
}
