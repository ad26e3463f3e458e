/*
 * Writes the value of the Content formula to the file named by the SavePath formula. It creates
 * the parent folder first and replaces any file already at that path. The written form depends on
 * the value's runtime type: a stream is copied, a byte array is written raw, an object whose
 * ToString gives only its type name is serialized as JSON, and anything else is written as its
 * string. A null value becomes an empty string, so an empty file is still created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using Forguncy.Common;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;
using Resources = OperateFilesCommand.Properties.Resources;

namespace OperateFilesCommand
{
    [ResourcesDescription("Local_SaveContentToFileCommand_Desc")]
    [OrderWeight(5)]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/saveToFile.png")]
    public class SaveContentToFileCommand : FileOperateCommandBase
    {
        [FormulaProperty, SearchableProperty, ResourcesDisplayName("SaveContentToFileCommand_Content")]
        public object Content { get; set; }

        [FormulaProperty(CanSelectResource = false), SearchableProperty, Required, ResourcesDisplayName("SaveContentToFileCommand_Path"), ResourcesDescription("File_Path_Desc")]
        public object SavePath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            string savePath = (await dataContext.EvaluateFormulaAsync(SavePath))?.ToString();
            if (string.IsNullOrEmpty(savePath))
            {
                throw new Exception(GetPluginResource("FileOperation_Error_FilePathIsNull"));
            }

            // GetFullPath turns a relative path into an absolute one based on the process's
            // current directory, so GetDirectoryName below has a folder to return.
            savePath = Path.GetFullPath(savePath);
            // 如果要保存的文件中包含目录，先建立目录
            string tempDir = Path.GetDirectoryName(savePath)!;
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            // The content is evaluated before the old file is removed, so a formula that fails
            // or reads that file still finds it.
            object value = await dataContext.EvaluateFormulaAsync(Content);

            // 如果保存路径上已经有文件了，删除它
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }

            value ??= string.Empty;

            // 如果是流，需要从流中读出数据
            if (value is Stream stream)
            {
                using var fileStream = File.OpenWrite(savePath);
                // SetLength(0) truncates the stream, because OpenWrite on an existing file keeps
                // its old trailing bytes when the new content is shorter.
                fileStream.SetLength(0);
                stream.CopyTo(fileStream);
            }
            else if (value is byte[] bytes) // 如果是byte[]类型，直接写入文件路径
            {
                File.WriteAllBytes(savePath, bytes);
            }
            else // 否则就是文本文件
            {
                // 判断是否是对象类型（对象类型下，ToString方法返回类型的名称）
                if (value.ToString() == value.GetType().ToString())
                {
                    // 序列化对象，将数据作为json写入
                    File.WriteAllText(savePath, Newtonsoft.Json.JsonConvert.SerializeObject(value));
                }
                else
                {
                    // 直接将实参看作字符串，写入目标文件中
                    File.WriteAllText(savePath, value.ToString());
                }
            }

            return new ExecuteResult();
        }

        public override string ToString() => Resources.SaveContentToFileCommand;
    }
}
