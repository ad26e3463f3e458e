namespace OperateFilesCommand.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OperateFilesCommand.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   将当前线程的 CurrentUICulture 属性重写为
        ///   此强类型资源类的所有资源查找。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查找类似 删除文件夹操作中，文件夹不能是根目录 的本地化字符串。
        /// </summary>
        public static string CannotBeTheRootPath {
            get {
                return ResourceManager.GetString("CannotBeTheRootPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 不存在路径为 {0} 的文件 的本地化字符串。
        /// </summary>
        public static string CantFindFile {
            get {
                return ResourceManager.GetString("CantFindFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 不存在路径为 {0} 的文件夹 的本地化字符串。
        /// </summary>
        public static string CantFindFolder {
            get {
                return ResourceManager.GetString("CantFindFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 云端文件的完整路径 的本地化字符串。
        /// </summary>
        public static string Cloud_Storage_File_Path_Desc {
            get {
                return ResourceManager.GetString("Cloud_Storage_File_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 云端文件夹的完整路径 的本地化字符串。
        /// </summary>
        public static string Cloud_Storage_Folder_Path_Desc {
            get {
                return ResourceManager.GetString("Cloud_Storage_Folder_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目标云端文件夹的完整路径 的本地化字符串。
        /// </summary>
        public static string Cloud_Storage_Target_Folder_Path_Desc {
            get {
                return ResourceManager.GetString("Cloud_Storage_Target_Folder_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 云盘 的本地化字符串。
        /// </summary>
        public static string CloudStorage {
            get {
                return ResourceManager.GetString("CloudStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 复制云盘中的文件 的本地化字符串。
        /// </summary>
        public static string CloudStorage_CopyFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("CloudStorage_CopyFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 在云端创建文件夹 的本地化字符串。
        /// </summary>
        public static string CloudStorage_CreateFolderCommand_DisplayName {
            get {
                return ResourceManager.GetString("CloudStorage_CreateFolderCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除云盘中的文件 的本地化字符串。
        /// </summary>
        public static string CloudStorage_DeleteFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("CloudStorage_DeleteFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除云端文件夹 的本地化字符串。
        /// </summary>
        public static string CloudStorage_DeleteFolderCommand_DisplayName {
            get {
                return ResourceManager.GetString("CloudStorage_DeleteFolderCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取云盘文件信息 的本地化字符串。
        /// </summary>
        public static string CloudStorage_GetFileInformation_DisplayName {
            get {
                return ResourceManager.GetString("CloudStorage_GetFileInformation_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取云端文件夹中的文件 的本地化字符串。
        /// </summary>
        public static string CloudStorage_GetFilesFromFolderCommand_DisplayName {
            get {
                return ResourceManager.GetString("CloudStorage_GetFilesFromFolderCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 移动云盘中的文件 的本地化字符串。
        /// </summary>
        public static string CloudStorage_MoveFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("CloudStorage_MoveFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 重命名云盘中的文件 的本地化字符串。
        /// </summary>
        public static string CloudStorage_RenameFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("CloudStorage_RenameFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 操作云盘的类型，如本地、七牛 的本地化字符串。
        /// </summary>
        public static string CloudStorage_Type_Desc {
            get {
                return ResourceManager.GetString("CloudStorage_Type_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目标文件名转换成的公式值 的本地化字符串。
        /// </summary>
        public static string CopyFileCommand_Copy_File_Name {
            get {
                return ResourceManager.GetString("CopyFileCommand_Copy_File_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 复制到目标目录后文件的名字 的本地化字符串。
        /// </summary>
        public static string CopyFileCommand_Copy_File_Name_Desc {
            get {
                return ResourceManager.GetString("CopyFileCommand_Copy_File_Name_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 复制文件 的本地化字符串。
        /// </summary>
        public static string CopyFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("CopyFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 创建文件夹 的本地化字符串。
        /// </summary>
        public static string CreateFolderCommand_DisplayName {
            get {
                return ResourceManager.GetString("CreateFolderCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已删除成功 的本地化字符串。
        /// </summary>
        public static string Deleted {
            get {
                return ResourceManager.GetString("Deleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除文件 的本地化字符串。
        /// </summary>
        public static string DeleteFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("DeleteFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 删除文件夹 的本地化字符串。
        /// </summary>
        public static string DeleteFolderCommand_DisplayName {
            get {
                return ResourceManager.GetString("DeleteFolderCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 要下载的文件名，可以不带后缀名 的本地化字符串。
        /// </summary>
        public static string Download_Name_Desc {
            get {
                return ResourceManager.GetString("Download_Name_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 从文件服务器下载附件文件 的本地化字符串。
        /// </summary>
        public static string DownloadAttachmentFromFilServerCommand_DisplayName {
            get {
                return ResourceManager.GetString("DownloadAttachmentFromFilServerCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 下载云端文件到服务端 的本地化字符串。
        /// </summary>
        public static string DownloadCloudStorageFileToServerCommand_DisplayName {
            get {
                return ResourceManager.GetString("DownloadCloudStorageFileToServerCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Forguncy文件下载 的本地化字符串。
        /// </summary>
        public static string DownloadFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("DownloadFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 要下载后文件起的新的名字，可不填使用服务端文件原名 的本地化字符串。
        /// </summary>
        public static string DownloadFileCommand_DownloadFileName_DisplayName {
            get {
                return ResourceManager.GetString("DownloadFileCommand_DownloadFileName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件的路径 的本地化字符串。
        /// </summary>
        public static string DownloadFileCommand_FilePath {
            get {
                return ResourceManager.GetString("DownloadFileCommand_FilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 包含子文件夹 的本地化字符串。
        /// </summary>
        public static string DownloadFileCommand_IncludeSubFolder {
            get {
                return ResourceManager.GetString("DownloadFileCommand_IncludeSubFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 新的文件名 的本地化字符串。
        /// </summary>
        public static string DownloadFileCommand_NewFileName {
            get {
                return ResourceManager.GetString("DownloadFileCommand_NewFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目标文件夹的路径 的本地化字符串。
        /// </summary>
        public static string DownloadFileCommand_TargetFolderPath {
            get {
                return ResourceManager.GetString("DownloadFileCommand_TargetFolderPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 结果输出到参数 的本地化字符串。
        /// </summary>
        public static string DownloadFileCommand_ToParameterName {
            get {
                return ResourceManager.GetString("DownloadFileCommand_ToParameterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 只有使用附件上传方式上传的文件才可以使用从文件服务器下载附件文件命令。 的本地化字符串。
        /// </summary>
        public static string DownloadNonAttachedFileException {
            get {
                return ResourceManager.GetString("DownloadNonAttachedFileException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件夹或文件路径为空 的本地化字符串。
        /// </summary>
        public static string Empty_Checker {
            get {
                return ResourceManager.GetString("Empty_Checker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件需要包含文件名 的本地化字符串。
        /// </summary>
        public static string File_Path_Desc {
            get {
                return ResourceManager.GetString("File_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件夹路径 的本地化字符串。
        /// </summary>
        public static string FileCommand_FolderPath {
            get {
                return ResourceManager.GetString("FileCommand_FolderPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 创建日期 的本地化字符串。
        /// </summary>
        public static string FileInfomationType_CreateDateTime {
            get {
                return ResourceManager.GetString("FileInfomationType_CreateDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 详细信息 的本地化字符串。
        /// </summary>
        public static string FileInfomationType_DisplayName {
            get {
                return ResourceManager.GetString("FileInfomationType_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件是否存在 的本地化字符串。
        /// </summary>
        public static string FileInfomationType_Exist {
            get {
                return ResourceManager.GetString("FileInfomationType_Exist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拓展名 的本地化字符串。
        /// </summary>
        public static string FileInfomationType_FileExtension {
            get {
                return ResourceManager.GetString("FileInfomationType_FileExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件名字 的本地化字符串。
        /// </summary>
        public static string FileInfomationType_FileName {
            get {
                return ResourceManager.GetString("FileInfomationType_FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件大小 的本地化字符串。
        /// </summary>
        public static string FileInfomationType_FileSize {
            get {
                return ResourceManager.GetString("FileInfomationType_FileSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件路径 的本地化字符串。
        /// </summary>
        public static string FileInfomationType_FolderPath {
            get {
                return ResourceManager.GetString("FileInfomationType_FolderPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上次修改 的本地化字符串。
        /// </summary>
        public static string FileInfomationType_LastModifyDateTime {
            get {
                return ResourceManager.GetString("FileInfomationType_LastModifyDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件路径 的本地化字符串。
        /// </summary>
        public static string FileOperation_Error_FilePathIsNull {
            get {
                return ResourceManager.GetString("FileOperation_Error_FilePathIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件夹路径不能为空 的本地化字符串。
        /// </summary>
        public static string FileOperation_Error_FolderPathIsNull {
            get {
                return ResourceManager.GetString("FileOperation_Error_FolderPathIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 属性为空 的本地化字符串。
        /// </summary>
        public static string FileOperation_Error_PropertyIsNull {
            get {
                return ResourceManager.GetString("FileOperation_Error_PropertyIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件夹路径 的本地化字符串。
        /// </summary>
        public static string Folder_Path_Desc {
            get {
                return ResourceManager.GetString("Folder_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取文件信息 的本地化字符串。
        /// </summary>
        public static string GetFileInformation_DisplayName {
            get {
                return ResourceManager.GetString("GetFileInformation_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取服务端指定文件的详细信息 的本地化字符串。
        /// </summary>
        public static string GetFileInformationCommand_Desc {
            get {
                return ResourceManager.GetString("GetFileInformationCommand_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取文件数据库字段中的文件路径，正式应用服务器模式下支持 的本地化字符串。
        /// </summary>
        public static string GetFilesFromDatabase_Desc {
            get {
                return ResourceManager.GetString("GetFilesFromDatabase_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取数据库文件中的文件 的本地化字符串。
        /// </summary>
        public static string GetFilesFromDatabase_DisplayName {
            get {
                return ResourceManager.GetString("GetFilesFromDatabase_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 存储的文件字段值 的本地化字符串。
        /// </summary>
        public static string GetFilesFromDatabase_FieldValue {
            get {
                return ResourceManager.GetString("GetFilesFromDatabase_FieldValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取文件夹下的所有文件，包含子文件夹中的文件，正式应用服务器模式下支持 的本地化字符串。
        /// </summary>
        public static string GetFilesFromFolderCommand_Desc {
            get {
                return ResourceManager.GetString("GetFilesFromFolderCommand_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取文件夹中的文件 的本地化字符串。
        /// </summary>
        public static string GetFilesFromFolderCommand_DisplayName {
            get {
                return ResourceManager.GetString("GetFilesFromFolderCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 路径无效 的本地化字符串。
        /// </summary>
        public static string InvalidPath {
            get {
                return ResourceManager.GetString("InvalidPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件需要包含文件名，文件的绝对路径 的本地化字符串。
        /// </summary>
        public static string Local_File_Path_Desc {
            get {
                return ResourceManager.GetString("Local_File_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取本地服务器的指定文件的详细信息，正式应用服务器模式支持 的本地化字符串。
        /// </summary>
        public static string Local_GetFileInformationCommand_Desc {
            get {
                return ResourceManager.GetString("Local_GetFileInformationCommand_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 获取本地服务端中的文件夹下的所有文件，包含子文件夹中的文件，正式应用服务器模式下支持 的本地化字符串。
        /// </summary>
        public static string Local_GetFilesFromFolderCommand_Desc {
            get {
                return ResourceManager.GetString("Local_GetFilesFromFolderCommand_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 将内容保存到文件，目标文件夹不存在时将自动创建文件夹，正式应用服务器模式支持 的本地化字符串。
        /// </summary>
        public static string Local_SaveContentToFileCommand_Desc {
            get {
                return ResourceManager.GetString("Local_SaveContentToFileCommand_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目标文件夹的所在路径，路径中不能包含文件名，只需要输入文件夹的路径 的本地化字符串。
        /// </summary>
        public static string Local_Target_Folder_Path_Desc {
            get {
                return ResourceManager.GetString("Local_Target_Folder_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 移动文件 的本地化字符串。
        /// </summary>
        public static string MoveFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("MoveFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 移动的文件新命名转换的公式值 的本地化字符串。
        /// </summary>
        public static string MoveFileCommand_Move_File_Name {
            get {
                return ResourceManager.GetString("MoveFileCommand_Move_File_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 默认保持原文件名，如果要移动后重命名，请输入新的文件名 的本地化字符串。
        /// </summary>
        public static string MoveFileCommand_Move_File_Name_Desc {
            get {
                return ResourceManager.GetString("MoveFileCommand_Move_File_Name_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件与文件夹操作 的本地化字符串。
        /// </summary>
        public static string OperateFilesCommand_DisplayName {
            get {
                return ResourceManager.GetString("OperateFilesCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件 的本地化字符串。
        /// </summary>
        public static string OperateFilesCommand_File {
            get {
                return ResourceManager.GetString("OperateFilesCommand_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 本地 的本地化字符串。
        /// </summary>
        public static string OperateFilesCommand_LocalType {
            get {
                return ResourceManager.GetString("OperateFilesCommand_LocalType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指令类型 的本地化字符串。
        /// </summary>
        public static string OperateFilesCommand_Type {
            get {
                return ResourceManager.GetString("OperateFilesCommand_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 文件夹或文件路径无效 的本地化字符串。
        /// </summary>
        public static string Path_Checker {
            get {
                return ResourceManager.GetString("Path_Checker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 如果要重命名文件，请输入重命名后的文件名, 默认不填写使用云盘中的文件名 的本地化字符串。
        /// </summary>
        public static string Rename_File_NewName_Desc {
            get {
                return ResourceManager.GetString("Rename_File_NewName_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 重命名文件 的本地化字符串。
        /// </summary>
        public static string RenameFileCommand_DisplayName {
            get {
                return ResourceManager.GetString("RenameFileCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 保存内容到文件 的本地化字符串。
        /// </summary>
        public static string SaveContentToFileCommand {
            get {
                return ResourceManager.GetString("SaveContentToFileCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 内容 的本地化字符串。
        /// </summary>
        public static string SaveContentToFileCommand_Content {
            get {
                return ResourceManager.GetString("SaveContentToFileCommand_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 保存路径 的本地化字符串。
        /// </summary>
        public static string SaveContentToFileCommand_Path {
            get {
                return ResourceManager.GetString("SaveContentToFileCommand_Path", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 目标文件夹的所在路径，不包含文件名 的本地化字符串。
        /// </summary>
        public static string Target_Folder_Path_Desc {
            get {
                return ResourceManager.GetString("Target_Folder_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 上传文件到云盘 的本地化字符串。
        /// </summary>
        public static string UploadFileToCloudStorageCommand_DisplayName {
            get {
                return ResourceManager.GetString("UploadFileToCloudStorageCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 压缩文件的完整路径 的本地化字符串。
        /// </summary>
        public static string Zip_File_Path_Desc {
            get {
                return ResourceManager.GetString("Zip_File_Path_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 压缩文件夹 的本地化字符串。
        /// </summary>
        public static string ZipFolderCommand_DisplayName {
            get {
                return ResourceManager.GetString("ZipFolderCommand_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 压缩文件路径 的本地化字符串。
        /// </summary>
        public static string ZipFolderCommand_ZipfilePath {
            get {
                return ResourceManager.GetString("ZipFolderCommand_ZipfilePath", resourceCulture);
            }
        }
    }
}
