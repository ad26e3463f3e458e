/*
 * WPF editor control for the command. The constructor builds a view model from the command and
 * builder context and makes it the DataContext. Command and Validate both forward to that view
 * model, so reading Command returns a new command built from the edited values.
 */
using GrapeCity.Forguncy.Commands;
using System.Windows;
using System.Windows.Controls;

namespace SetCellLocationCommand.Control
{
    /// <summary>
    /// SetCellLocationCommandEditor.xaml 的交互逻辑
    /// </summary>
    public partial class SetCellLocationCommandEditor : UserControl, ICommandEditor
    {
        public override void OnApplyTemplate()
        {
            // A NaN width means auto size, so the control stretches to the host's width instead of
            // keeping a fixed one.
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.Width = double.NaN;
            base.OnApplyTemplate();
        }
        public SetCellLocationCommandEditor(SetCellLocationCommand command, IBuilderCommandContext context)
        {
            InitializeComponent();

            this.DataContext = new SetCellLocationCommandEditorViewModel(command, context);
        }

        /// <summary>
        /// This yields null if DataContext is ever replaced by another type, and Command and
        /// Validate would then fail.
        /// </summary>
        private SetCellLocationCommandEditorViewModel ViewModel
        {
            get { return DataContext as SetCellLocationCommandEditorViewModel; }
        }

        public GrapeCity.Forguncy.Commands.Command Command
        {
            get => ViewModel.Model;
            set => ViewModel.Model = value;
        }

        public bool Validate()
        {
            return ViewModel.Validate();
        }
    }
}
