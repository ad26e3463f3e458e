/*
 * Compresses the folder given by one formula into a zip archive at the path given by another. Both
 * values are passed to CheckSourceAndTargetFile, the archive's parent folder is then made ready,
 * and ZipFile.CreateFromDirectory writes the archive.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Forguncy.Common;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;
using Resources = OperateFilesCommand.Properties.Resources;

namespace OperateFilesCommand
{
    [OrderWeight(9)]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/zip.png")]
    public class ZipFolderCommand : FileOperateCommandBase
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty, Required, ResourcesDisplayName("FileCommand_FolderPath"), ResourcesDescription("Folder_Path_Desc")]
        public object FolderPath { get; set; }

        [FormulaProperty(CanSelectResource = false), SearchableProperty, Required, ResourcesDisplayName("ZipFolderCommand_ZipfilePath"), ResourcesDescription("Zip_File_Path_Desc")]
        public object ZipfilePath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            string folder = (await dataContext.EvaluateFormulaAsync(FolderPath))?.ToString();

            var zipFile = (await dataContext.EvaluateFormulaAsync(ZipfilePath))?.ToString();

            // 文件夹、文件是否传入
            CheckSourceAndTargetFile(folder, GetPluginResource("FileCommand_FolderPath"), true, zipFile, GetPluginResource("ZipFolderCommand_ZipfilePath"));

            // The destination folder has to be ready first, because CreateFromDirectory does not
            // create missing folders for the archive path and throws if they are absent.
            Forguncy.Common.FileUtilities.EnsureExistFolder(Path.GetDirectoryName(zipFile));


            // CreateFromDirectory throws if a file already exists at zipFile, so a second run with
            // the same target stops instead of overwriting. Entries are stored relative to the
            // folder, with no root entry for the folder itself.
            ZipFile.CreateFromDirectory(folder, zipFile);
            return new ExecuteResult();
        }


        public override string ToString()
        {
            return Resources.ZipFolderCommand_DisplayName;
        }
    }
}
