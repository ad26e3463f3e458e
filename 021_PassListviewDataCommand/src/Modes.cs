namespace PassListviewDataCommand
{
    /// <summary>Which rows of the source list view are passed.</summary>
    public enum PassRowMode
    {
        AllRows,
        SelectedRows,
        CurrentRow,
    }

    /// <summary>How the passed rows go into the target list view.</summary>
    public enum ImportMode
    {
        Add,
        Merge,
        Replace,
        MergeIgnoreEdit,
        ReplaceIgnoreEdit,
    }

    /// <summary>One entry of an editor's drop-down: the caption shown and the value it stands for.</summary>
    public class ComboItem
    {
        public ComboItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; }

        public object Value { get; }

        public override string ToString() => Text;
    }
}
