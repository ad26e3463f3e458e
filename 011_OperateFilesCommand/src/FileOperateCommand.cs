/*
 * Local file commands built on FileOperateCommandBase. Each command evaluates its formula
 * properties in the server context, validates them with the base checks, and then does one
 * filesystem step: delete, copy, move, rename, or read one file attribute into a named parameter.
 * The base checks throw localized messages, let callers supply their own empty-path message, and
 * report missing files or folders by full path. Copy and move share one naming rule: a blank name
 * keeps the source file name, and an explicit name lacking the source extension gets it appended.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace OperateFilesCommand
{
    [ResourcesCategory("OperateFilesCommand_File")]
    public abstract class FileOperateCommandBase : Command, ICommandExecutableInServerSideAsync
    {
        /// <summary>
        /// Each command puts its whole server-side work here and reports failure by throwing.
        /// </summary>
        public abstract Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext);

        public override CommandScope GetCommandScope()
        {
            return CommandScope.Web | CommandScope.App;
        }

        /// <summary>
        /// A null or empty path throws the caller's message when one is given, or else the default
        /// one; whitespace is not treated as empty here.
        /// </summary>
        public void CheckFileExist(string filePath, string customEmptyErrorMessage = null)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                if (string.IsNullOrEmpty(customEmptyErrorMessage))
                {
                    throw new Exception(GetPluginResource("FileOperation_Error_FilePathIsNull"));
                }
                else
                {
                    throw new Exception(customEmptyErrorMessage);
                }
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(string.Format(GetPluginResource("CantFindFile"), Path.GetFullPath(filePath)), Path.GetFullPath(filePath));
            }
        }

        /// <summary>
        /// Same order of checks as CheckFileExist, applied to folders.
        /// </summary>
        protected void CheckFolderExist(string folderPath, string customEmptyErrorMessage = null)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                if (string.IsNullOrEmpty(customEmptyErrorMessage))
                {
                    throw new Exception(GetPluginResource("FileOperation_Error_FolderPathIsNull"));
                }
                else
                {
                    throw new Exception(customEmptyErrorMessage);
                }
            }

            if (!Directory.Exists(folderPath))
            {
                throw new DirectoryNotFoundException(string.Format(GetPluginResource("CantFindFolder"), Path.GetFullPath(folderPath)));
            }
        }

        /// <summary>
        /// Labels lose colons at both ends before going into messages. The source must exist as a
        /// file or a folder, while the target is only checked for being non-blank, not for
        /// existing.
        /// </summary>
        protected void CheckSourceAndTargetFile(string sourcePath, string sourceName, bool isSourceFolder, string targetPath,
            string targetName)
        {
            sourceName = sourceName?.Trim(':', '：');
            targetName = targetName?.Trim(':', '：');
            // The source label goes into the empty message passed to the existence check, so a
            // blank source names its own property.
            var errorMessage = string.Format(Properties.Resources.FileOperation_Error_PropertyIsNull, sourceName);
            if (isSourceFolder)
            {
                CheckFolderExist(sourcePath, errorMessage);
            }
            else
            {
                CheckFileExist(sourcePath, errorMessage);
            }

            if (string.IsNullOrWhiteSpace(targetPath))
            {
                throw new Exception(
                    string.Format(Properties.Resources.FileOperation_Error_PropertyIsNull, targetName));
            }
        }
    }

    [OrderWeight(4)]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/deletefile.png")]
    public class DeleteFileCommand : FileOperateCommandBase
    {
        [FormulaProperty(CanSelectResource = false), Searchable, Required]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("File_Path_Desc")]
        public object FilePath { get; set; }

        /// <summary>
        /// Throws if the path is empty or the file is missing; otherwise deletes it and returns an
        /// empty result.
        /// </summary>
        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();
            var filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();

            CheckFileExist(filePath);

            File.Delete(filePath);
            return executeResult;
        }

        public override string ToString()
        {
            return Properties.Resources.DeleteFileCommand_DisplayName;
        }
    }

    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/copyFile.png")]
    [OrderWeight(1)]
    public class CopyFileCommand : FileOperateCommandBase
    {
        [FormulaProperty(CanSelectResource = false), Searchable, Required, OrderWeight(1)]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("File_Path_Desc")]
        public object FilePath { get; set; }

        [FormulaProperty(CanSelectResource = false), Searchable, Required, OrderWeight(2)]
        [ResourcesDisplayName("DownloadFileCommand_TargetFolderPath")]
        [ResourcesDescription("Target_Folder_Path_Desc")]
        public object TargetFolderPath { get; set; }

        [FormulaProperty, Searchable]
        [ResourcesDisplayName("CopyFileCommand_Copy_File_Name")]
        [ResourcesDescription("CopyFileCommand_Copy_File_Name_Desc")]
        [OrderWeight(3)]
        public object CopyFileName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();

            var filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            var targetFolder = (await dataContext.EvaluateFormulaAsync(TargetFolderPath))?.ToString();
            string copyFileName = (await dataContext.EvaluateFormulaAsync(CopyFileName))?.ToString();
            CheckSourceAndTargetFile(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false, targetFolder,
                GetPluginResource("DownloadFileCommand_TargetFolderPath"));
            // With no name given, the source file name is kept; names that
            // FileUtilities.IsUniqueFileName accepts lose their first 37 characters.
            if (string.IsNullOrEmpty(copyFileName))
            {
                copyFileName = Path.GetFileName(filePath);
                if (Forguncy.Common.FileUtilities.IsUniqueFileName(copyFileName))
                {
                    copyFileName = copyFileName.Substring(37);
                }
            }
            else
            {
                // The extension test ignores case: with source "a.PDF", "report" becomes
                // "report.PDF" and "report.pdf" is kept. A source with no extension gives "",
                // which every name ends with, so the name is unchanged.
                string extensionName = Path.GetExtension(filePath);

                if (!copyFileName.ToLower().EndsWith(extensionName.ToLower()))
                {
                    copyFileName = copyFileName + extensionName;
                }

            }

            Forguncy.Common.FileUtilities.EnsureExistFolder(targetFolder);
            // Overwrite is true, so an existing file with the same name in the target folder is
            // replaced.
            File.Copy(filePath, Path.Combine(targetFolder, copyFileName), true);

            return executeResult;
        }

        public override string ToString()
        {
            return Properties.Resources.CopyFileCommand_DisplayName;
        }
    }

    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/moveFile.png")]
    [OrderWeight(2)]
    public class MoveFileCommand : FileOperateCommandBase
    {
        [FormulaProperty(CanSelectResource = false), Searchable, Required, OrderWeight(1)]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("File_Path_Desc")]
        public object FilePath { get; set; }

        [FormulaProperty(CanSelectResource = false), Searchable, Required, OrderWeight(2)]
        [ResourcesDisplayName("DownloadFileCommand_TargetFolderPath")]
        [ResourcesDescription("Target_Folder_Path_Desc")]
        public object TargetFolderPath { get; set; }

        [FormulaProperty, Searchable]
        [ResourcesDisplayName("MoveFileCommand_Move_File_Name")]
        [ResourcesDescription("MoveFileCommand_Move_File_Name_Desc")]
        [OrderWeight(3)]
        public object MoveFileName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();

            var filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            var targetFolder = (await dataContext.EvaluateFormulaAsync(TargetFolderPath))?.ToString();
            // Holds the move name despite its variable name; the naming rule below is the same as
            // in CopyFileCommand.
            string copyFileName = (await dataContext.EvaluateFormulaAsync(MoveFileName))?.ToString();
            CheckSourceAndTargetFile(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false, targetFolder,
                GetPluginResource("DownloadFileCommand_TargetFolderPath"));
            if (string.IsNullOrEmpty(copyFileName))
            {
                copyFileName = Path.GetFileName(filePath);
                if (Forguncy.Common.FileUtilities.IsUniqueFileName(copyFileName))
                {
                    copyFileName = copyFileName.Substring(37);
                }
            }
            else
            {
                string extensionName = Path.GetExtension(filePath);

                if (!copyFileName.ToLower().EndsWith(extensionName.ToLower()))
                {
                    copyFileName = copyFileName + extensionName;
                }

            }

            Forguncy.Common.FileUtilities.EnsureExistFolder(targetFolder);

            // This overload of File.Move has no overwrite flag, so it throws IOException if the
            // destination file already exists.
            File.Move(filePath, Path.Combine(targetFolder, copyFileName));

            return executeResult;
        }

        public override string ToString()
        {
            return Properties.Resources.MoveFileCommand_DisplayName;
        }
    }

    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/rename.png")]
    [OrderWeight(3)]
    public class RenameFileCommand : FileOperateCommandBase
    {
        [FormulaProperty(CanSelectResource = false), Searchable, Required, OrderWeight(1)]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("File_Path_Desc")]
        public object FilePath { get; set; }

        [FormulaProperty, Searchable, Required, OrderWeight(2)]
        [ResourcesDisplayName("DownloadFileCommand_NewFileName")]
        [ResourcesDescription("Rename_File_NewName_Desc")]
        public object NewName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();

            var filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            var newName = (await dataContext.EvaluateFormulaAsync(NewName))?.ToString();

            // The new name only has to be non-blank; it is passed where the check expects a target
            // path.
            CheckSourceAndTargetFile(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false, newName, GetPluginResource("DownloadFileCommand_NewFileName"));

            // The new name is used as the whole file name in the source's folder, with no
            // extension added, unlike copy and move.
            var desFilePath = Path.Combine(Path.GetDirectoryName(filePath), newName);

            File.Move(filePath, desFilePath);


            return executeResult;
        }

        public override string ToString()
        {
            return Properties.Resources.RenameFileCommand_DisplayName;
        }
    }

    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/getFileInfo.png")]
    [OrderWeight(6)]
    [ResourcesDescription("Local_GetFileInformationCommand_Desc")]
    public class GetFileInformation : FileOperateCommandBase, IServerCommandParamGenerator
    {
        [FormulaProperty(CanSelectResource = false), Searchable, Required]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("File_Path_Desc")]
        public object FilePath { get; set; }

        /// <summary>
        /// Chooses which attribute the switch in ExecuteAsync computes.
        /// </summary>
        [ResourcesDisplayName("FileInfomationType_DisplayName")]
        public FileInfomationType FileInfomationType { get; set; }

        [Required, ResourcesDisplayName("DownloadFileCommand_ToParameterName")]
        [Searchable, VariableNameProperty]
        public string ToParameterName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            var filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            // Only emptiness is checked here, because the name, extension and exists cases work on
            // the path string alone.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new Exception(GetPluginResource("FileOperation_Error_FilePathIsNull"));
            }

            object result = null;
            switch (FileInfomationType)
            {
                // FileName and FileExtension come from the path text, so they succeed even when
                // the file does not exist.
                case FileInfomationType.FileName:
                    result = Path.GetFileName(filePath);
                    break;
                case FileInfomationType.FileExtension:
                    result = Path.GetExtension(filePath);
                    break;
                case FileInfomationType.FolderPath:
                    // The parent folder must exist; a relative "data/a.txt" gives the full path of
                    // "data" under the current directory.
                    var folderPath = Path.GetDirectoryName(filePath);
                    CheckFolderExist(folderPath);
                    result = Path.GetFullPath(folderPath);
                    break;
                case FileInfomationType.Exist:
                    // Yields true or false and never throws for a missing file.
                    result = new FileInfo(filePath).Exists;
                    break;
                // The date and size cases need an existing file; a type the inner switch does not
                // match leaves result null.
                default:
                    CheckFileExist(filePath);
                    var fileInfo = new FileInfo(filePath);
                    switch (FileInfomationType)
                    {
                        case FileInfomationType.CreateDateTime:
                            // CreationTime and LastWriteTime are local times, and Length is the
                            // size in bytes as a long.
                            result = fileInfo.CreationTime;
                            break;
                        case FileInfomationType.LastModifyDateTime:
                            result = fileInfo.LastWriteTime;
                            break;
                        case FileInfomationType.FileSize:
                            result = fileInfo.Length;
                            break;
                    }
                    break;
            }

            // Any earlier value under this parameter name is replaced.
            dataContext.Parameters[ToParameterName] = result;

            return new ExecuteResult();
        }

        public override string ToString()
        {
            return Properties.Resources.GetFileInformation_DisplayName;
        }

        /// <summary>
        /// Reports ToParameterName as the parameter this command produces.
        /// </summary>
        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            yield return new GenerateNormalParam() { ParamName = ToParameterName };
        }
    }
}
