/*
 * Design-time editor for cloud storage commands. For the Type property it offers a searchable,
 * read-only combo of the storage authentication names known to the user service. An unset Type is
 * defaulted to the first name. A saved name that is no longer listed stays selectable with a
 * deleted marker. Other properties get the base editor.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.Linq;

namespace OperateFilesCommand
{
    internal class CloudStorageDesigner : CommandDesigner
    {
        public override EditorSetting GetEditorSetting(System.ComponentModel.PropertyDescriptor property, IBuilderCommandContext builderContext)
        {
            if (property.Name == nameof(CloudStorageCommandBase.Type))
            {
                var initValue = property.GetValue(Command)?.ToString();

                var list = builderContext.UserServiceInfo.AllCloudStorageAuthenticationInfos.Select(i => new ComboItem() { Value = i, Text = i}).ToList();

                // Only a null value is defaulted; an empty string is left as it is, and nothing is
                // set when no storage names exist.
                if (initValue == null && list.Count > 0)
                {
                    property.SetValue(Command, list[0].Value);
                }
                //如果数据已经失效，则手工添加一个选项
                if (!string.IsNullOrEmpty(initValue) && list.All(i => i.Value != initValue?.ToString()))
                {
                    // The stale value is added with the Deleted resource text in parentheses after
                    // it, so an existing setting still shows in the combo.
                    list.Add(new ComboItem() { Value = initValue, Text = initValue + "(" + Properties.Resources.Deleted + ")" });
                }

                // "Value" is the ComboItem member the editor stores, while ToString supplies the
                // shown Text.
                return new ComboEditorSetting(list, null, "Value") {IsReadOnly = true, Searchable = true };
            }

            return base.GetEditorSetting(property, builderContext);
        }
    }

    public class ComboItem
    {
        public string Value { get; set; }

        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
