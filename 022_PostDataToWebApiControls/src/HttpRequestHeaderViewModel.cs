/*
 * Holds the editable request-header rows and converts them, through SaveAndLoad, to and from the
 * plain Type/Value pairs stored on the command. Validate checks the rows and shows an error box
 * for the first rule that fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PostDataToWebApi.Properties;

namespace PostDataToWebApi.Controls
{
    public class HttpRequestHeaderViewModel : ViewModelBase
    {
        private RequestHeaderDataItems _selectedItem;

        /// <summary>
        /// Auto-property used as the backing store; assignments go through Items so bindings hear
        /// about a new collection.
        /// </summary>
        private ObservableCollection<RequestHeaderDataItems> _items { get; set; } = new ObservableCollection<RequestHeaderDataItems>();

        public ObservableCollection<RequestHeaderDataItems> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public List<RequestHeaderSaveAndLoad> SaveAndLoad
        {
            get
            {
                // Each read builds a new list from the rows' current formula values.
                return Items?.Select(o => new RequestHeaderSaveAndLoad {Type = o.Type.Value, Value = o.Value.Value}).ToList();
            }
            set
            {
                // A null or empty list keeps the existing rows.
                if (value != null && value.Count > 0)
                {
                    Items = new ObservableCollection<RequestHeaderDataItems>();
                    // Nested initializers set Value on the FormulaProperty objects each new row
                    // already creates.
                    value.ForEach(o => { Items.Add(new RequestHeaderDataItems {Type = {Value = o.Type}, Value = {Value = o.Value}}); });
                }
            }
        }

        public RequestHeaderDataItems SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }


        public bool Validate()
        {
            // 头部检查类型不能重复
            var dups =
                Items
                    .GroupBy(item => item.Type.Value)
                    .Where(g => g.Count() > 1)
                    .Select(g => g.Key);
            // All duplicate types are listed in one message, e.g. two Authorization rows report
            // Authorization once.
            if (dups.Any())
            {
                MessageBox.Show(string.Format(Resources.CheckError_RequestHeadersDuplicated, string.Join(@", ", dups)), Resources.PostDataCommand_Name, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Duplicates are checked first, so two rows that both lack a type are reported as
            // duplicates, not as empty.
            if (Items.Any(o => o.Type.Value == null || o.Value.Value == null))
            {
                MessageBox.Show(Resources.CheckError_RequestHeadersEmpty, Resources.PostDataCommand_Name, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }
    }
}
