/*
 * Gives explicit ordering values 0 to 11 to commands in the outer namespace. The cloud commands
 * resolve the separate enum in OperateFilesCommand.CloudStorage instead.
 */
namespace OperateFilesCommand
{
    public enum CommandOrderWeight
    {
        DownloadFileCommand = 0,
        CopyFileCommand = 1,
        MoveFileCommand = 2,
        RenameFileCommand = 3,
        DeleteFileCommand = 4,
        SaveContentToFileCommand = 5,
        GetFileInformation = 6,
        CreateFolderCommand = 7,
        DeleteFolderCommand = 8,
        ZipFolderCommand = 9,
        GetFilesFromFolderCommand = 10,
        GetFilesFromDatabase = 11,
    }
}
