/*
 * Small view-model and display types for the CSV settings editor. They pair an enum value with
 * display text for the operation and the import mode, hold a formula property that can be cloned,
 * and bundle a text value with its text editor settings.
 */
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ImportExportCSV.Controls
{
    /// <summary>
    /// 导入/导出模式
    /// </summary>
    public class CsvOperationInfo
    {
        public CSVOperation Value { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Anything that shows the item through ToString displays Text instead of the enum name.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }

    public class FormulaProperty 
        : ViewModelBase
        , ICloneable
    {
        /// <summary>
        /// The list is optional; when it is left out, RecommendedValues stays null.
        /// </summary>
        public FormulaProperty(string propertyName, List<object> list = null)
        {
            Property = propertyName;
            this.RecommendedValues = list;
        }

        /// <summary>
        /// 推荐的值
        /// </summary>
        public List<object> RecommendedValues { get; set; }
        /// <summary>
        /// 属性名
        /// </summary>
        public string Property { get; set; }
        private object _value;

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The copy keeps Property and the same Value reference. RecommendedValues is not copied
        /// and is null in the clone, because the constructor's list defaults to null.
        /// </summary>
        public object Clone()
        {
            return new FormulaProperty(Property) { Value = this.Value };
        }
    }

    public class TextPropertySetting : ViewModelBase
    {
        private string _value;

        public TextPropertySetting(string value, bool acceptReturn, VerticalAlignment textBoxVerticalContentAlignment = VerticalAlignment.Center)
        {
            EditorSetting = new TextEditorSetting
            {
                AcceptsReturn = acceptReturn,
                CanSelectResource = true,
                TextBoxVerticalContentAlignment = textBoxVerticalContentAlignment,
            };
            // Set after EditorSetting. Because _value starts null, passing null raises nothing,
            // and no listener can be attached yet in any case.
            Value = value;
        }

        public TextEditorSetting EditorSetting { get; set; }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged();
                }
            }
        }
    }

	/// <summary>
	/// ImportMode合集
	/// </summary>
	public class ImportModeInfo
    {
        public ImportMode ImportMode { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Returns Text, so a list that shows the item displays this text instead of the mode name.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
