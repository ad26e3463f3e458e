/*
 * Lists the kinds of file information that can be requested, and each member's
 * ResourcesDescription key supplies its display text. GetFileInformation sends the chosen member,
 * and FileName, the zero member, is the default.
 */
using GrapeCity.Forguncy.Plugin;

namespace OperateFilesCommand
{
    public enum FileInfomationType
    {
        [ResourcesDescription("FileInfomationType_FileName")] FileName,
        [ResourcesDescription("FileInfomationType_FileExtension")] FileExtension,
        [ResourcesDescription("FileInfomationType_FolderPath")] FolderPath,
        [ResourcesDescription("FileInfomationType_CreateDateTime")] CreateDateTime,
        [ResourcesDescription("FileInfomationType_LastModifyDateTime")] LastModifyDateTime,
        [ResourcesDescription("FileInfomationType_Exist")] Exist,
        [ResourcesDescription("FileInfomationType_FileSize")]FileSize,
    }
}
