/*
 * Import and export codes start at 1, so the enum's default value 0 matches no member.
 */
namespace UserManagementCommandsV2;

public enum ImportExportOperationType
{
    ImportFromExcel = 1,
    ExportToExcel = 2
}
