/*
 * Holds the editing state shared by JSON data source command editors: the source cell, the sample
 * JSON with the property paths parsed from it, the chosen JSON path and a name/value list. The
 * sample's full paths drive two derived lists: the parent paths offered for JsonPath, and the
 * property names offered in the list. Those names become relative to JsonPath when it names a
 * known path. A ShouldConfirm flag is raised by any property change or list edit, and
 * CheckToBeConfirmedMessage consults it to warn about names absent from the sample. Subclasses
 * build the concrete command and load their own list from it.
 */
using GrapeCity.Forguncy.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace JsonDataSource.Control
{
    public abstract class JsonDataSourceCommandViewModel : ViewModelBase
    {
        private CellViewModel _sourceCell;
        public NameAndValuePairsEditorViewModel ListviewViewModel { get; } = new NameAndValuePairsEditorViewModel();

        public JsonDataSourceCommandViewModel()
        {
            //监听列表改变事件
            ListviewViewModel.ItemsChanged += (sender, e) => ShouldConfirm = true;
        }

        /// <summary>
        /// Each get builds a new command through CreateCommand and copies the shared fields onto
        /// it, so changes to the returned object do not flow back into the view model.
        /// </summary>
        public JsonDataSourceCommandBase Command
        {
            get
            {
                var command = CreateCommand();
                command.SourceCell = SourceCell?.Value;
                command.JsonPath = JsonPath;
                command.SampleJson = SampleJson;
                return command;
            }
            set
            {
                // Assigning SourceCell and JsonPath here turns ShouldConfirm on through
                // OnPropertyChanged; the end of this setter decides its final value.
                SourceCell = new CellViewModel(value.SourceCell, null, true, true);
                JsonPath = value.JsonPath;
                var sampleJson = value.SampleJson;
                // With no sample JSON, the previous SampleJson and path lists are kept as they
                // are.
                if (!string.IsNullOrEmpty(sampleJson))
                {
                    ObservableCollection<string> properties;
                    //如果发生异常，表示之前保存了错误值，要重置之
                    try
                    {
                        var fullProperties = JsonParseHelper.GetPropertyNames(sampleJson);
                        properties = fullProperties == null ? null : new ObservableCollection<string>(fullProperties);
                    }
                    catch
                    {
                        properties = null;
                        sampleJson = null;
                    }

                    // Because parsing happens before assignment, a sample that fails to parse is
                    // cleared along with its paths instead of being stored.
                    SampleJson = sampleJson;
                    JsonFullProperties = properties;
                }

                // ShouldConfirm is set after InitByCommand because loading the properties and the
                // list raises change events that turn it on. A command that already has a source
                // cell starts with confirmation off.
                InitByCommand(value);

                //没有配置源单元格时，需要检查
                ShouldConfirm = value.SourceCell == null;
            }
        }

        /// <summary>
        /// Every notification from this class or a subclass marks the state as needing confirmation
        /// again.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            ShouldConfirm = true;
        }

        public bool ShouldConfirm { get; set; }

        public CellViewModel SourceCell
        {
            get => _sourceCell;
            set
            {
                if (value != _sourceCell)
                {
                    _sourceCell = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _sampleJson;

        public string SampleJson
        {
            get => _sampleJson;
            set
            {
                if (value != _sampleJson)
                {
                    _sampleJson = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(SampleJsonFontWeight));
                }
            }
        }

        public FontWeight SampleJsonFontWeight
        {
            get
            {
                // Bold when the sample JSON holds anything besides whitespace.
                if (!string.IsNullOrEmpty(SampleJson?.Trim()))
                    return FontWeights.Bold;
                return FontWeights.Normal;
            }
        }

        private ObservableCollection<string> _jsonFullProperties;

        public ObservableCollection<string> JsonFullProperties
        {
            get => _jsonFullProperties;
            set
            {
                if (value != _jsonFullProperties)
                {
                    _jsonFullProperties = value;
                    // Both derived lists are rebuilt before this property's own notification is
                    // raised.
                    UpdateJsonProperties();
                    UpdateJsonPathCollection();
                    OnPropertyChanged();
                }
            }
        }
        private string _jsonPath;

        public string JsonPath
        {
            get => _jsonPath;
            set
            {
                if (value != _jsonPath)
                {
                    _jsonPath = value;
                    // A new path only changes which names the list offers; the parent-path choices
                    // depend on the full list alone.
                    UpdateJsonProperties();
                    OnPropertyChanged();
                }
            }
        }
        private ObservableCollection<string> _jsonPathCollection;

        public ObservableCollection<string> JsonPathCollection
        {
            get => _jsonPathCollection;
            set
            {
                if (value != _jsonPathCollection)
                {
                    _jsonPathCollection = value;
                    OnPropertyChanged();
                }
            }
        }

        private void UpdateJsonPathCollection()
        {
            // Only paths with a parent contribute. From "a", "a.b", "a.b.c" and "d" the choices
            // are "a" and "a.b", so the combobox offers just paths that have child properties.
            if (JsonFullProperties == null || JsonFullProperties.Count == 0)
            {
                JsonPathCollection = null;
            }
            else
            {
                var parents = JsonFullProperties.Select(p => JsonParseHelper.GetParentName(p))
                    .Where(p => !string.IsNullOrEmpty(p)).Distinct();
                JsonPathCollection = new ObservableCollection<string>(parents);
            }
        }

        private void UpdateJsonProperties()
        {
            // Relative names are used only when JsonPath is itself one of the known paths. An
            // empty or unknown path, or a null list, falls back to the full list.
            if (!string.IsNullOrEmpty(JsonPath) && (JsonFullProperties?.Contains(JsonPath) ?? false))
            {
                //子属性
                var props = JsonFullProperties.Where(p => p.StartsWith(JsonPath + ".")).Select(p => p.Substring(JsonPath.Length + 1));
                ListviewViewModel.JsonProperties = new ObservableCollection<string>(props);
            }
            else
            {
                //全部属性
                ListviewViewModel.JsonProperties = JsonFullProperties;
            }
        }

        /// <summary>
        /// 验证输入值是否有误
        /// </summary>
        /// <returns>如果有误，返回错误信息；成功，返回null</returns>
        public virtual string Validate()
        {
            // Returns the first error found, and a missing source cell is reported before any
            // error from the list.
            if (SourceCell?.Value == null)
                return Properties.Resources.Error_SourceCell_Empty;

            var error = ListviewViewModel.Validate();
            if (!string.IsNullOrEmpty(error))
                return error;
            return null;
        }

        /// <summary>
        /// 检查cell, jsonPath是否有不存在的属性名，并返回用户需要确认的信息
        /// </summary>
        /// <returns></returns>
        public string CheckToBeConfirmedMessage()
        {
            // Off after the user has confirmed once, or when a command with a source cell was just
            // loaded and nothing has changed since.
            if (!ShouldConfirm)
                return null;

            var nonexistentPropertyNames = new List<string>(); //用以保存不存在的属性名列表
            // Without parsed sample paths nothing can be checked, so no message is produced.
            if (JsonFullProperties != null && JsonFullProperties.Count > 0)
            {
                //检查是否存在JsonPath属性名
                if (!string.IsNullOrEmpty(JsonPath) && !JsonFullProperties.Contains(JsonPath))
                    nonexistentPropertyNames.Add(JsonPath);

                //检查列表是否存在不存在的属性名
                var names = ListviewViewModel.GetNonexistentPropertyNames();
                if (names != null)
                    nonexistentPropertyNames.AddRange(names);
            }

            if (nonexistentPropertyNames.Count == 0)
                return null;
            // The message is the resource text followed by one missing name per line, separated by
            // CRLF.
            return Properties.Resources.Error_NonexistentPropertyName + "\r\n" +
                   string.Join("\r\n", nonexistentPropertyNames);
        }

        /// <summary>
        /// 创建并返回具体命令
        /// </summary>
        /// <returns></returns>
        protected abstract JsonDataSourceCommandBase CreateCommand();

        /// <summary>
        /// 使用命令初始化自身的值
        /// </summary>
        /// <param name="command"></param>
        protected abstract void InitByCommand(JsonDataSourceCommandBase command);
    }

    public class SetJsonDataToCellCommandEditorViewModel : JsonDataSourceCommandViewModel
    {
        /// <summary>
        /// context may be null and is passed to the list view model as is.
        /// </summary>
        public SetJsonDataToCellCommandEditorViewModel(IBuilderCommandContext context = null)
        {
            ListviewViewModel.Title = Properties.Resources.SetJsonDataToCellCommand_TargetCells;
            ListviewViewModel.NameColumnTitle = Properties.Resources.SetJsonDataToCellCommand_Property;
            ListviewViewModel.ValueColumnTitle = Properties.Resources.SetJsonDataToCellCommand_Cell;
            ListviewViewModel.Context = context;
        }

        protected override JsonDataSourceCommandBase CreateCommand()
        {
            var command = new SetJsonDataToCellCommand();
            // Only the list's valid pairs become CellInfo entries, each pairing a property name
            // with its cell value.
            command.CellInfos = ListviewViewModel.ValidPairs
                .Select(i => new CellInfo { PropertyName = i.Name, Cell = i.Value?.Value }).ToList();
            return command;
        }

        protected override void InitByCommand(JsonDataSourceCommandBase command)
        {
            // A command with no CellInfos sets ValidPairs to null.
            ListviewViewModel.ValidPairs = (command as SetJsonDataToCellCommand)
                .CellInfos?.Select(p => new NameValuePairViewModel(p.PropertyName, p.Cell, ListviewViewModel, null, true));
        }
    }
}
