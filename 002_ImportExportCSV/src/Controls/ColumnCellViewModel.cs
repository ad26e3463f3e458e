/*
 * Holds the editable state of one cell in a column editor: a value, the CSV column name and index
 * it is matched to, and primary-key and text-qualifier flags. The constructor takes the
 * recommended values and the side-button choice from the owning ListViewColumnsEditorViewModel. It
 * then subscribes to its own PropertyChanged, so changes to a fixed set of properties are passed
 * on as one ValueChanged event. The file also declares the CSV operation and import mode enums.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace ImportExportCSV.Controls
{
    public class ColumnCellViewModel : ViewModelBase
    {
        private ListViewColumnsEditorViewModel _owner;
        private object _value;
        private List<string> _recommendedValues;
        private TextPropertySetting _csvColumnName;
        private string _csvColumnIndexText;
        private bool _isPrimaryKey;
        private bool _isTextQualifierDecision;

        public ColumnCellViewModel(ListViewColumnsEditorViewModel owner)
        {
            this._owner = owner;
            // Holds the owner's list object itself, not a copy, so later edits to that list are
            // seen by every cell built from the same owner.
            this.RecommendedValues = owner.RecommendedValues;
            EditorSetting = new EditorSettingMock
            {
				ShowSideButton = owner.NeedFormulaValue,
				SupportParameters = false,
			};
			CSVColumnName = new TextPropertySetting(null, true);
            // The subscription is made after CSVColumnName is set, so building a cell never raises
            // ValueChanged.
            this.PropertyChanged += OnValueChanged;
        }

        public ListViewColumnsEditorViewModel Owner => _owner;


		public event EventHandler ValueChanged;
        private void OnValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these five names are passed on. Changing the Value inside the
            // TextPropertySetting held by CSVColumnName is raised on that inner object and does
            // not arrive here; only replacing the object does. Writing CsvColumnIndexText directly
            // raises only its own name, which is not in this list.
            if (e.PropertyName == nameof(Value) || e.PropertyName == nameof(CSVColumnName) || e.PropertyName == nameof(CSVColumnIndex) || e.PropertyName == "IsPrimaryKey" || e.PropertyName == "IsTextQualifierDecision")
            {
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler IsTextQualifierDecisionChanged;
        private void OnIsTextQualifierDecisionChanged()
        {
            IsTextQualifierDecisionChanged?.Invoke(this, EventArgs.Empty);
        }

        public object Value
        {
            get { return _value; }
            set
            {
                // For object this compares references, so assigning a newly boxed equal number,
                // such as 5 after 5, still counts as a change.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged();
                }
            }
        }


        public List<string> RecommendedValues
        {
            get { return _recommendedValues; }
            set
            {
                if (_recommendedValues != value)
                {
                    _recommendedValues = value;
                    OnPropertyChanged();
                }
            }
        }

        public EditorSettingMock EditorSetting { get; private set; }


        /// <summary>
        /// 导入的CSV文件列名
        /// </summary>
        public TextPropertySetting CSVColumnName
        {
            get { return _csvColumnName; }
            set
            {
                if (_csvColumnName != value)
                {
                    _csvColumnName = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 导入的CSV文件列索引
        /// </summary>
        public int CSVColumnIndex
        {
            get
            {
                // Empty or unparsable text reads as 0: "3" gives 3, while null or "abc" gives 0.
                if (int.TryParse(CsvColumnIndexText, out int columnIndex))
                {
                    return columnIndex;
                }
                return 0;
            }
            set
            {
                // 0 is stored as null text, so the index shows as empty, and 7 becomes "7". The
                // CSVColumnIndex notification raised below is the one that reaches ValueChanged.
                var currentText = value == 0 ? null : value.ToString();
                if (CsvColumnIndexText != currentText)
                {
                    CsvColumnIndexText = currentText;
                    OnPropertyChanged();
                }
            }
        }
        public string CsvColumnIndexText
        {
            get { return _csvColumnIndexText; }
            set
            {
                if (_csvColumnIndexText != value)
                {
                    _csvColumnIndexText = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsPrimaryKey
        {
            get { return _isPrimaryKey; }
            set
            {
                if (_isPrimaryKey != value)
                {
                    _isPrimaryKey = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsTextQualifierDecision
        {
            get { return _isTextQualifierDecision; }
            set
            {
                if (_isTextQualifierDecision != value)
                {
                    _isTextQualifierDecision = value;
                    // OnPropertyChanged runs first, so listeners get ValueChanged before
                    // IsTextQualifierDecisionChanged.
                    OnPropertyChanged();
                    OnIsTextQualifierDecisionChanged();
                }
            }
        }
    }

    /// <summary>
    /// 模拟EditorSetting
    /// </summary>
    public class EditorSettingMock
    {
        //
        // 摘要:
        //     返回或设置按钮是否显示。
        //
        // 返回结果:
        //     如果显示传true，反之false。
        public bool ShowSideButton { get; set; }
        //
        // 摘要:
        //     返回或设置是否支持参数（{C}等相对单元格和{P}参数）。
        //
        // 返回结果:
        //     是否支持参数。
        public bool SupportParameters { get; set; }
    }
};

namespace ImportExportCSV
{
	/// <summary>
	/// csv操作类型
	/// </summary>
	public enum CSVOperation
	{
		Import,
		Export,
	}

	public enum ImportMode
	{
		/// <summary>
		/// Each member is tagged with the name of an entry in Properties.Resources.
		/// </summary>
		[ResourceDescription(nameof(Properties.Resources.ImportMode_Add))]
		Add,
		[ResourceDescription(nameof(Properties.Resources.ImportMode_Merge))]
		Merge,
		[ResourceDescription(nameof(Properties.Resources.ImportMode_Replace))]
		Replace,
	}
}
