/*
 * Holds the editable state of the advanced-settings dialog for a CSV import or export command. The
 * constructor copies delimiter, encoding, qualifier, extension and file-name values from the
 * columns editor's view model into FormularPropertyBase wrappers, and pairs each wrapper with its
 * list of suggested values. Validate reports any problem in an error message box and returns
 * false. It rejects a text qualifier found in the unsupported-symbol list, and it rejects an empty
 * custom export file name. FormularPropertyBase raises change notifications so that bound controls
 * follow edits to Value and RecommendedValues.
 */
using Forguncy.Controls;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ImportExportCSV.Controls
{
    public class AdvancedSettingEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// The first entry offers an empty line delimiter as a choice. The other entries are escape
        /// sequences held as literal backslash text, not as the control characters themselves.
        /// </summary>
        public List<string> LineDelimitersList { get; } = new List<string> { "", "\\r\\n", "\\r", "\\n" };

        public List<string> ColumnDelimitersList { get; } = new List<string> { ",", "\\t", "|", ";" };

        public List<string> EncodingTypesList { get; } = new List<string> { "UTF-8", "GB2312", "ASCII", "Unicode", "Shift-JIS" };

        public List<string> TextQualifierList { get; } = new List<string> { "\"", "'" };

        public List<string> FileExtensionList { get; } = new List<string> { "csv", "tsv", "txt" };

        /// <summary>
        /// 不支持的特殊符号，如果设置了这些符号为text_qualifier，会导致错误
        /// </summary>
        private List<string> _unsupportedSymbolQualifier = new List<string> { "$", "(", ")", "*", "+", ".", "[", "?", @"\", "^", "{", "|" };

        /// <summary>
        /// Every value is read once here; later edits stay in this object until the caller copies
        /// them back.
        /// </summary>
        public AdvancedSettingEditorViewModel(ListViewColumnsEditorViewModel listViewColumnsEditorViewModel)
        {
            IsImportCSVOperation = listViewColumnsEditorViewModel.IsImportCSVOperation;
            LineDelimiter_Formula = new FormularPropertyBase("RowSeperatorFormulaTextBox")
            {
                Value = listViewColumnsEditorViewModel.LineDelimiter,
                RecommendedValues = LineDelimitersList
            };

            ColumnDelimiter_Formula = new FormularPropertyBase("ColumnSeperatorFormulaTextBox")
            {
                Value = listViewColumnsEditorViewModel.ColumnDelimiter,
                RecommendedValues = ColumnDelimitersList
            };

            EncodingType_Formula = new FormularPropertyBase("EncodingFormulaTextBox")
            {
                Value = listViewColumnsEditorViewModel.EncodingType,
                RecommendedValues = EncodingTypesList
            };

            TextQualifier_Formula = new FormularPropertyBase("TextQualifierFormulaTextBox")
            {
                Value = listViewColumnsEditorViewModel.TextQualifier,
                RecommendedValues = TextQualifierList
            };

            FileExtension_Formula = new FormularPropertyBase("FileExtensionFormulaTextBox")
            {
                Value = listViewColumnsEditorViewModel.FileExtension,
                RecommendedValues = FileExtensionList
            };

            UseQualifierForCustomFields = listViewColumnsEditorViewModel.UseQualifierForCustomFields;

            // A custom file name is only switched on when the current one is non-blank and
            // non-null. Otherwise UseListViewNameAsFileName keeps its default of true, and
            // ExportFileName stays a fresh property with no value.
            if (IsExportFileNameValid(listViewColumnsEditorViewModel.ExportFileName).Item1)
            {
                UseListViewNameAsFileName = false;
                var exportFileName = listViewColumnsEditorViewModel.ExportFileName;
                if (exportFileName != null)
                {
                    ExportFileName = (FormulaProperty)exportFileName.Clone();
                }
            }
        }

        public bool IsImportCSVOperation { get; set; }

        public FormularPropertyBase LineDelimiter_Formula { get; set; }

        public FormularPropertyBase ColumnDelimiter_Formula { get; set; }

        public FormularPropertyBase EncodingType_Formula { get; set; }

        public FormularPropertyBase TextQualifier_Formula { get; set; }

        public FormularPropertyBase FileExtension_Formula { get; set; }

        public bool UseQualifierForCustomFields { get; set; }

        private bool _useListViewNameAsFileName = true;
        public bool UseListViewNameAsFileName
        {
            get
            {
                return _useListViewNameAsFileName;
            }
            set
            {
                if (_useListViewNameAsFileName != value)
                {
                    _useListViewNameAsFileName = value;
                    OnPropertyChanged(nameof(UseListViewNameAsFileName));
                }
            }
        }

        private FormulaProperty _exportFileName = new FormulaProperty("ExportFileName");
        /// <summary>
        /// Every read trims a string value and writes the trimmed text back, so "  report " becomes
        /// "report" for whoever reads the property. Validate reads the field directly and skips
        /// this trimming. IsExportFileNameValid still rejects whitespace-only text.
        /// </summary>
        public FormulaProperty ExportFileName
        {
            get
            {
                if (_exportFileName.Value is string)
                {
                    _exportFileName.Value = _exportFileName.Value.ToString().Trim();
                }

                return _exportFileName;
            }
            set
            {
                // The setter raises no change notification, unlike UseListViewNameAsFileName.
                if (_exportFileName != value)
                {
                    _exportFileName = value;
                }
            }
        }

        /// <summary>
        /// The qualifier check runs first, so a bad qualifier is reported even when the file name
        /// is also invalid. The file name is only checked when a custom name is chosen.
        /// </summary>
        public bool Validate()
        {
            //Text Qualifier 特殊符号不支持
            if (TextQualifier_Formula.Value is string txt && _unsupportedSymbolQualifier.IndexOf(txt) != -1)
            {
                // The message lists the rejected symbols separated by spaces, followed by the
                // localized explanation.
                MessageBox.Show(string.Join(" ", _unsupportedSymbolQualifier) + Properties.Resources.UnsupportedSymbolQualifier,
                    Properties.Resources.MessageTitle,MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            //如果制定导出文件名
            if(!_useListViewNameAsFileName)
            {
                var isExportFileNameValid = IsExportFileNameValid(_exportFileName);

                if(!isExportFileNameValid.Item1)
                {
                    MessageBox.Show(isExportFileNameValid.Item2,
                        Properties.Resources.MessageTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Item1 is the verdict and Item2 is the message to show, which is empty on success. An
        /// empty or whitespace-only string fails, as does a null Value. Any other non-null value
        /// passes, including a non-string formula object. For example, "   " fails, while "data"
        /// returns (true, "").
        /// </summary>
        public Tuple<bool, string> IsExportFileNameValid(FormulaProperty exportFileName)
        {
            if (exportFileName.Value is string && string.IsNullOrWhiteSpace(exportFileName.Value as string))
            {
                return new Tuple<bool, string>(false, Properties.Resources.ExportCSV_TheExportedFileNameCanNotBeNull);
            }

            if (exportFileName.Value == null)
            {
                return new Tuple<bool, string>(false, Properties.Resources.ExportCSV_TheExportedFileNameCanNotBeNull);
            }

            return new Tuple<bool, string>(true, "");
        }
    }

    /// <summary>
    /// Wraps one formula-editable setting for binding. PropertyName is fixed when the object is
    /// created, for example "RowSeperatorFormulaTextBox".
    /// </summary>
    public class FormularPropertyBase : ViewModelBase
    {
        public FormularPropertyBase(string propName)
        {
            this.PropertyName = propName;
        }

        private object _value;
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // On object-typed values, != compares references. Two equal strings held in
                // different instances therefore still count as a change and raise the
                // notification.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        private IEnumerable<string> _recommendedValues;
        public IEnumerable<string> RecommendedValues
        {
            get
            {
                return _recommendedValues;
            }
            set
            {
                if (_recommendedValues != value)
                {
                    _recommendedValues = value;
                    OnPropertyChanged(nameof(RecommendedValues));
                }
            }
        }

        public string PropertyName { get; }
    }
}
