/*
 * Import and export operation types, numbered from 1. The numbers are stored as OperationType
 * text, and ToString indexes its resource list with value minus one, so values and resource order
 * must stay aligned.
 */
using System.ComponentModel.DataAnnotations;
using GrapeCity.Forguncy.Plugin;
using static UserManagementCommandsV2.Resource;

namespace UserManagementCommandsV2
{
    public enum ImportExportOperationType
    {
        [Display(ShortName = nameof(ImportExportManagement_OperationType_ImportFromExcel), Name = nameof(ImportExportManagement_OperationType_ImportFromExcel))]
        ImportFromExcel = 1,
        [Display(ShortName = nameof(ImportExportManagement_OperationType_ExportToExcel), Name = nameof(ImportExportManagement_OperationType_ExportToExcel))]
        ExportToExcel,
    }
}
