/*
 * Backs the request editor by keeping the URL, method, callbacks, result parameter, timeout and
 * command scope as notifying properties. It also owns the two child views that edit the body data
 * and the request headers. Reading Model builds a fresh PostDataCommand from these properties and
 * the children's view models. Setting Model replaces both child views and copies each stored field
 * back in. Validate checks the body's member names, the result parameter name and the headers, in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using GrapeCity.Forguncy.Commands;
using PostDataToWebApi.Properties;

namespace PostDataToWebApi.Controls
{
    public class PostDataEditorViewModel : ViewModelBase
    {
        private FormulaProperty _webUrl;
        private CommandScope _scope;
        private string _successCallback;
        private string _exceptionCallback;
        private string _newParameter;
        private HttpMethod _selectedMethod;
        private bool _showAdvance;
        private string _timeout;

        public PostDataCommand Model
        {
            get
            {
                // Each read creates a new command, so edits to the returned object do not flow
                // back here. Header comes from the header view's SaveAndLoad list and Timeout from
                // TimeoutValue.
                return new PostDataCommand
                {
                    WebUrl = WebUrl.Value,
                    PostData = JsonDataView.ViewModel.Model,
                    UseJsonAsBody = JsonDataView.ViewModel.UseJsonAsBody,
                    JsonString = JsonDataView.ViewModel.JsonString,
                    SuccessCallback = SuccessCallback,
                    ErrorCallback = ExceptionCallback,
                    Method = SelectedMethod,
                    NewParameter = NewParameter,
                    Header = RequestView.ViewModel.SaveAndLoad,
                    Timeout = TimeoutValue
                };
            }
            set
            {
                // A null command is ignored, leaving JsonDataView and RequestView as they were.
                if (value != null)
                {
                    WebUrl.Value = value.WebUrl;
                    // Scope is read at this moment; during construction it still holds its default
                    // value, because nothing has assigned Scope yet.
                    JsonDataView = new EditDataView(value.PostData, Context, Scope);
                    JsonDataView.ViewModel.UseJsonAsBody = value.UseJsonAsBody;
                    JsonDataView.ViewModel.JsonString = value.JsonString;
                    RequestView = new HttpRequestHeaderView();
                    SuccessCallback = value.SuccessCallback;
                    ExceptionCallback = value.ErrorCallback;
                    SelectedMethod = value.Method;
                    NewParameter = value.NewParameter;
                    RequestView.ViewModel.SaveAndLoad = value.Header;
                    TimeoutValue = value.Timeout;
                    // Any timeout other than 100 opens the advanced section. For example, 30 does,
                    // and so does a null timeout, since null never equals 100.
                    if (TimeoutValue != 100)
                    {
                        ShowAdvance = true;
                    }
                }
            }
        }

        public FormulaProperty WebUrl
        {
            get
            {
                // Created on first read, so the change handler is attached exactly once.
                if (_webUrl == null)
                {
                    _webUrl = new FormulaProperty(nameof(WebUrl), null);
                    _webUrl.PropertyChanged += OnWebUrlPropertyChanged;
                }
                return _webUrl;
            }
        }
        private void OnWebUrlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof(WebUrl.Value) is just "Value", so this matches the formula's own Value change
            // and refreshes the tooltip visibility.
            if (e.PropertyName == nameof(WebUrl.Value))
            {
                OnPropertyChanged(nameof(WebUrlToolTipVisibility));
            }
        }

        /// <summary>
        /// Visible only while a URL formula is set.
        /// </summary>
        public Visibility WebUrlToolTipVisibility => WebUrl.Value != null ? Visibility.Visible : Visibility.Hidden;

        public IBuilderCommandContext Context { get; }

        public PostDataEditorViewModel(IBuilderCommandContext context, PostDataCommand command)
        {
            Context = context;
            // Context is assigned first because the Model setter passes it to the new
            // EditDataView.
            Model = command;
        }
        
        public CommandScope Scope
        {
            get { return _scope; }
            set
            {
                // Changing scope also refreshes the two visibility properties derived from it.
                if (_scope != value)
                {
                    _scope = value;
                    OnPropertyChanged(nameof(Scope));
                    OnPropertyChanged(nameof(ServerCommandVisibility));
                    OnPropertyChanged(nameof(NonServerCommandVisibility));
                }
            }
        }

        /// <summary>
        /// These two are always opposite: exactly one is Visible for any scope.
        /// </summary>
        public Visibility ServerCommandVisibility => DataItemHelper.CommandScopeInServerSide(Scope) ? Visibility.Visible : Visibility.Hidden;

        public Visibility NonServerCommandVisibility => DataItemHelper.CommandScopeInServerSide(Scope) ? Visibility.Hidden : Visibility.Visible;

        public EditDataView JsonDataView { get; set; }

        public HttpRequestHeaderView RequestView { get; set; }

        public string SuccessCallback
        {
            get { return _successCallback; }
            set
            {
                if (_successCallback != value)
                {
                    _successCallback = value;
                    OnPropertyChanged(nameof(SuccessCallback));
                }
            }
        }


        public string ExceptionCallback
        {
            get { return _exceptionCallback; }
            set
            {
                if (_exceptionCallback != value)
                {
                    _exceptionCallback = value;
                    OnPropertyChanged(nameof(ExceptionCallback));
                }
            }
        }

        public string NewParameter
        {
            get { return _newParameter; }
            set
            {
                if (_newParameter != value)
                {
                    _newParameter = value;
                    OnPropertyChanged(nameof(NewParameter));
                }
            }
        }

        public HttpMethod SelectedMethod
        {
            get { return _selectedMethod; }
            set
            {
                if (_selectedMethod != value)
                {
                    _selectedMethod = value;
                    OnPropertyChanged(nameof(SelectedMethod));
                }
            }
        }

        /// <summary>
        /// A new array on each read; its order is the order the methods are offered in.
        /// </summary>
        public IEnumerable<HttpMethod> Methods => new[] {
            HttpMethod.GET,
            HttpMethod.POST,
            HttpMethod.PUT,
            HttpMethod.DELETE,
            HttpMethod.PATCH
        };

        public bool Validate()
        {
            // Validation builds a fresh Model, so it sees the current state of both child views.
            DataItem rootItem = Model.PostData;

            #region 检查PostData中是否有类型重复，或者不合法的声明

            if (rootItem.DataItemType == DataItemType.Object)
            {
                var obj = rootItem.Data as ObjectData;
                if (obj != null && obj.Data != null)
                {
                    // 名称重复单独进行分组计数来比较
                    var dups =
                        obj.Data.GroupBy(item => item.Name)
                           .Where(g => g.Count() > 1)
                           .Select(g => g.Key);

                    if (dups.Any())
                    {
                        MessageBox.Show(string.Format(Resources.CheckError_NameDuplicated, string.Join(@", ", dups)), Resources.PostDataCommand_Name, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }

                    // Blank names are checked after duplicates, so two empty names are reported as
                    // duplicates.
                    if (obj.Data.Any(item => string.IsNullOrWhiteSpace(item.Name)))
                    {
                        MessageBox.Show(Resources.CheckError_NameCantEmpty, Resources.PostDataCommand_Name, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }
            }

            #endregion

            // An empty result parameter is allowed. A non-empty one must pass the context's
            // formula-name check, and this method shows no message of its own when it fails.
            if (!string.IsNullOrEmpty(NewParameter) && !Context.CheckFormulaName(NewParameter))
            {
                return false;
            }

            // Header checks run last, only once the body and the parameter have passed.
            if (!RequestView.ViewModel.Validate())
            {
                return false;
            }

            return true;
        }
        public bool ShowAdvance
        {
            get
            {
                return _showAdvance;
            }
            set
            {
                if (_showAdvance != value)
                {
                    _showAdvance = value;
                    OnPropertyChanged(nameof(ShowAdvance));
                }
            }
        }
        public string Timeout
        {
            get { return _timeout; }
            set
            {
                if (_timeout != value)
                {
                    _timeout = value;
                    // Non-empty text is clamped to 0..1000000: "-5" becomes "0", "2000000" becomes
                    // "1000000" and unparsable "abc" becomes "0". Empty text stays empty and means
                    // no timeout.
                    if (!string.IsNullOrEmpty(_timeout))
                    {
                        double num;
                        if (double.TryParse(_timeout, out num))
                        {
                            if (num < 0)
                            {
                                _timeout = 0.ToString();
                            }
                            else if (num > 1000000)
                            {
                                _timeout = 1000000.ToString();
                            }
                        }
                        else
                        {
                            _timeout = 0.ToString();
                        }
                    }
                    // Raised with the clamped text, so a bound box shows the corrected value.
                    OnPropertyChanged(nameof(Timeout));
                }
            }
        }
        public double? TimeoutValue
        {
            get
            {
                if (string.IsNullOrEmpty(Timeout))
                {
                    return null;
                }
                // The setter stores only empty or parseable text, so Parse here gets text it can
                // read.
                return double.Parse(Timeout);
            }
            set
            {
                // Converting through decimal writes plain digits, e.g. 0.0000001 rather than
                // double's 1E-07.
                Timeout = value == null ? string.Empty : ((decimal)value).ToString();
            }
        }
    }

    /// <summary>
    /// Base for the view models here; OnPropertyChanged uses the caller's member name when no name
    /// is passed.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {

        #region INotifyPropertyChanged Members
 
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            }
        }
        #endregion
    }
}
