/*
 * Lists the files in a folder given by a formula, optionally including subfolders, and stores
 * their paths as a List<string> in a named parameter. GetGenerateParams declares ToParameterName
 * as a list parameter, and ExecuteAsync writes to that same name, so the two stay aligned. The
 * folder value is passed to CheckFolderExist before the files are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;
using Resources = OperateFilesCommand.Properties.Resources;

namespace OperateFilesCommand
{
    [OrderWeight(10)]
    [ResourcesDescription("Local_GetFilesFromFolderCommand_Desc")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/getFileFromFolder.png")]
    public class GetFilesFromFolderCommand : FileOperateCommandBase, IServerCommandParamGenerator
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty, Required, ResourcesDisplayName("FileCommand_FolderPath"), ResourcesDescription("Folder_Path_Desc"), OrderWeight(1)]
        public object FolderPath { get; set; }

        [DefaultValue(false), ResourcesDisplayName("DownloadFileCommand_IncludeSubFolder"), OrderWeight(2)]
        public bool IncludeSubFolder { get; set; }

        // 输出结果到参数变量上
        [Required, ResourcesDisplayName("DownloadFileCommand_ToParameterName"), SearchableProperty, VariableNameProperty, OrderWeight(3)]
        public string ToParameterName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();
            string folder = (await dataContext.EvaluateFormulaAsync(FolderPath))?.ToString();

            // 检查文件夹是否存在
            CheckFolderExist(folder, null);
            // 获取文件夹下的所有文件
            List<string> files = Directory.GetFiles(folder, "*.*", IncludeSubFolder ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).ToList();

            // 输出到输出参数
            dataContext.Parameters[ToParameterName] = files;

            return executeResult;
        }

        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            // 生成输出参数
            yield return new GenerateListParam
            {
                ParamName = ToParameterName
            };
        }

        public override string ToString()
        {
            return Resources.GetFilesFromFolderCommand_DisplayName;
        }
    }
}
