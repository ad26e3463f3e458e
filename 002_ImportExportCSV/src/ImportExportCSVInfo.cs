/*
 * Holds the settings of one CSV command and the mapping of each list view column to a CSV column.
 * The constructor sets the same defaults that the DefaultValue attributes declare, and it starts
 * with an empty, non-null column list. Several settings are typed object, so each can hold a plain
 * value or a formula. Both classes clone through the platform's common clone helper. The settings
 * class relabels properties in diffs when exporting, and it saves the alert message only while
 * alerts are on.
 */
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ImportExportCSV
{
    /// <summary>
    /// HasMigrateUseQualifierForAllFields is hidden from the property grid and excluded from diffs.
    /// Its only job is to guard the one-time upgrade.
    /// </summary>
    public class ImportExportInfo : ICloneable, ISupportDiff
    {
        /// <summary>
        /// 文件后缀名
        /// </summary>
        [DefaultValue("csv")]
        [ResourceDisplayName("ImportExportCSV_FileExtension")]
        public object FileExtension { get; set; } = "csv";

        /// <summary>
        /// 构造函数
        /// </summary>
        public ImportExportInfo()
        {
            // These values must stay in step with the DefaultValue attributes on the same
            // properties.
            ImportExportHeaderRow = true;
            ImportMode = ImportMode.Add;
            Columns = new List<ListViewColumnInfo>();
        }

        /// <summary>
        /// 导入还是导出
        /// </summary>
        [ResourceDisplayName("CSVOperation_Diff")]
        public CSVOperation CSVOperation { get; set; }


        /// <summary>
        /// ListView
        /// </summary>
        [DefaultValue(null)]
        [ResourceDisplayName("ListViewColumnsEditor_ListViewName")]
        public string ListViewName { get; set; }


        /// <summary>
        /// 是否使用第一行作为列名
        /// </summary>
        [DefaultValue(true)]
        [ResourceDisplayName("ListViewColumnsEditor_ImportHeaderRow")]
        public bool ImportExportHeaderRow { get; set; }

        /// <summary>
        /// 导入数据选项
        /// </summary>
        [DefaultValue(ImportMode.Add)]
        public ImportMode ImportMode { get; set; }

        /// <summary>
        /// 列配置
        /// </summary>
        [ResourceDisplayName("CSVCloumnSettings_Diff")]
        public List<ListViewColumnInfo> Columns { get; set; }

        /// <summary>
        /// 行分隔符
        /// </summary>
        [DefaultValue(null)]
        [ResourceDisplayName("LineDelimiterSelect")]
        public object LineDelimiter { get; set; }

        /// <summary>
        /// 列分隔符
        /// </summary>
        [DefaultValue(null)]
        [ResourceDisplayName("ColumnDelimiterSelect")]
        public object ColumnDelimiter { get; set; }

        /// <summary>
        /// 编码格式
        /// </summary>
        [DefaultValue(null)]
        [ResourceDisplayName("EncodingTypeSelect")]
        public object EncodingType { get; set; }

        /// <summary>
        /// 文本限定符
        /// </summary>
        [DefaultValue(null)]
        [ResourceDisplayName("TextQualifier")]
        public object TextQualifier { get; set; }

        /// <summary>
        /// 为所有字段都添加文本限定符
        /// </summary>
        [DefaultValue(false)]
        [ResourceDisplayName("UseQualifierForAllFields_Description")]
        public bool UseQualifierForAllFields { get; set; }

        /// <summary>
        /// 是否已迁移过 UseQualifierForAllFields 属性
        /// </summary>
        [Browsable(false)]
        [GrapeCity.Forguncy.Plugin.Attributes.DiffJsonIgnore]
        public bool HasMigrateUseQualifierForAllFields { get; set; }

        /// <summary>
        /// 为选中的字段添加文本限定符
        /// </summary>
        [DefaultValue(false)]
        [ResourceDisplayName("UseQualifierForCustomFields_Description")]
        public bool UseQualifierForCustomFields { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        [DefaultValue(null)]
        [ResourceDisplayName("ImportFromFilePathLabel")]
        public string FilePath { get; set; }


        /// <summary>
        /// 导出文件名
        /// </summary>
        [DefaultValue(null)]
        [ResourceDisplayName("ExportFileName_Diff")]
        public object ExportFileName { get; set; }

        /// <summary>
        /// 弹出信息提示框
        /// </summary>
        [GrapeCity.Forguncy.Plugin.Attributes.DiffJsonIgnore]
        [DefaultValue(false)]
        public bool IsAlert { get; set; }


        /// <summary>
        /// 成功消息
        /// </summary>
        [ResourceDisplayName("AlertTheSuccessMessageDialog")]
        [DefaultValue(null)]
        [TextProperty(CanSelectResource = true)]
        public string AlertMessage { get; set; }

        public object Clone()
        {
            // The platform helper builds the copy, so the Columns list is not shared by this code.
            return GrapeCity.Forguncy.Plugin.PluginUtilities.CommonClone(this);
        }

        /// <summary>
        /// When exporting, the diff shows the export wording for the header-row option and the file
        /// path. Imports return an empty list.
        /// </summary>
        public DiffUpdateInfo GetDiffUpdateInfo()
        {
            var diffUpdateInfo = new DiffUpdateInfo()
            {
                Properties = new List<DiffPropertyInfoBase>(),
            };

            if (CSVOperation.Export == this.CSVOperation)
            {
                diffUpdateInfo.Properties = diffUpdateInfo.Properties.Append(new DiffUpdatePropertyInfo()
                {
                    PropertyName = Properties.Resources.ListViewColumnsEditor_ImportHeaderRow,
                    NewPropertyName = Properties.Resources.ListViewColumnsEditor_ExportHeaderRow,
                }).Append(new DiffUpdatePropertyInfo()
                {
                    PropertyName = Properties.Resources.ImportFromFilePathLabel,
                    NewPropertyName = Properties.Resources.ExportToFilePathLabel
                });
            }

            return diffUpdateInfo;
        }

        /// <summary>
        /// The name follows the .NET ShouldSerialize convention for AlertMessage. The message is
        /// saved only when IsAlert is true and the text is non-empty, so a message left behind
        /// after alerts are turned off is dropped.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public bool ShouldSerializeAlertMessage()
        {
            return IsAlert && !string.IsNullOrEmpty(AlertMessage);
        }
    }

    /// <summary>
    /// ListViewColumnCell is typed object and may hold a formula. CSVColumnName may be a "~"
    /// resource reference. CSVColumnIndex is excluded from diffs.
    /// </summary>
    public class ListViewColumnInfo : ICloneable
    {
        /// <summary>
        /// 列
        /// </summary>
        [ResourceDisplayName("ListViewColumnsEditor_ListViewColumnHeader_Columns")]
        public object ListViewColumnCell { get; set; }

        /// <summary>
        /// CSV 中的列名
        /// </summary>
        [ResourceDisplayName("ListViewColumnsEditor_ListViewColumnHeader_CSVColumnName")]
        [TextProperty(CanSelectResource = true)]
        public string CSVColumnName { get; set; }

        /// <summary>
        /// CSV 中的第几列
        /// </summary>
        [GrapeCity.Forguncy.Plugin.Attributes.DiffJsonIgnore]
        public int CSVColumnIndex { get; set; }

        /// <summary>
        /// 是否为主键
        /// </summary>
        [ResourceDisplayName("ListViewColumnsEditor_ListViewColumnHeader_IsPrimaryKey")]
        public bool IsPrimaryKey { get; set; }


        /// <summary>
        /// 是否为文本限定符
        /// </summary>
        [ResourceDisplayName("ListViewColumnsEditor_ListViewColumnHeader_IsTextQualifierDecision")]
        public bool IsTextQualifierDecision { get; set; }


        public ListViewColumnInfo()
        {
        }

        public object Clone()
        {
            // The same common clone helper is used as for the settings object.
            return GrapeCity.Forguncy.Plugin.PluginUtilities.CommonClone(this);
        }
    }
}
