/*
 * Holds the settings of a command that maps columns of a source list-view reference onto a target
 * reference, with a row mode, an import mode and a list of column pairs (PassValueItem). The host
 * reads the same settings through several interfaces: formula references for reference tracking,
 * plain text for find, a diff description, and an upgrade step. Source and Target may be empty in
 * older settings, which is why both TargetPage and Upgrade fall back to the column pairs when they
 * are missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json.Serialization;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.Plugin.Attributes;

namespace PassListviewDataCommand
{
    // The designer of the command needs to be set to the command class, here is the binding implementation class for the designer.
    [Designer("PassListviewDataCommand.PassListviewDataCommandDesigner, PassListviewDataCommand")]
    // The command implements this interface to provide graph information for this command, and you need to prepare a 24px*24px icon
    [Icon("pack://application:,,,/PassListviewDataCommand;component/Resources/Icon.png")]
    // Command List Category Display, where Command_Category_ListView is the key in the multilingual resource file
    [ResourcesCategory("Command_Category_ListView")]
    public class PassListviewDataCommand : Command, IReferenceFormula, IPropertySearchable, ISupportDiff, ISupportUpgrade
    {
        /// <summary>
        /// Sets the same row mode that the DefaultValue attribute on PassRowMode declares, so a new
        /// command and the declared default agree.
        /// </summary>
        public PassListviewDataCommand()
        {
            PassRowMode = global::PassListviewDataCommand.PassRowMode.AllRows;
        }

        /// <summary>
        ///     数据传递行模式
        /// </summary>
        [ResourcesDisplayName("PassRows_DisplayName")]
        [DefaultValue(global::PassListviewDataCommand.PassRowMode.AllRows)]
        public PassRowMode PassRowMode { get; set; }
        
        /// <summary>
        ///     数据导入模式
        /// </summary>
        [ResourcesDisplayName("ImportMode_DisplayName")]
        [DefaultValue(global::PassListviewDataCommand.ImportMode.Add)]
        public ImportMode ImportMode { get; set; }

        /// <summary>
        /// 数据传递
        /// </summary>
        [ResourcesDisplayName("PassColumns_DisplayName")]
        [ResourcesDescription("PassColumns_Description")]
        [DiffJsonIgnore]
        public List<PassValueItem> PassValueItems { get; set; }
        
        /// <summary>
        /// 源表
        /// </summary>
        [ResourcesDisplayName("PassColumns_Source")]
        [ResourcesDescription("Source_Description")]
        [DefaultValue((string)null)]
        public object Source { get; set; }

        /// <summary>
        /// 目标表
        /// </summary>
        [ResourcesDisplayName("PassColumns_Target")]
        [ResourcesDescription("Target_Description")]
        [DefaultValue((string)null)]
        public object Target { get; set; }

        /// <summary>
        /// Gives the page of Target when Target is a formula reference. Otherwise it gives the page
        /// of the first column pair whose TargetCell is a formula reference, and null when there is
        /// no such pair or no list at all.
        /// </summary>
        public string TargetPage
        {
            get
            {
                if (Target is IFormulaReferObject sqlFormula)
                {
                    return sqlFormula.PageName;
                }
                else
                {
                    // List.Find stops at the first match, and the null-conditional operators turn
                    // both a null list and a missed search into a null result.
                    var rowObject = PassValueItems?.Find(i => (i.TargetCell as IFormulaReferObject) != null)?.TargetCell as IFormulaReferObject;

                    return rowObject?.PageName;
                }
            }
        }

        public override string ToString()
        {
            return Properties.Resources.PassListView_Command_DisplayName;
        }

        public override CommandScope GetCommandScope()
        {
            return (CommandScope)519;
        }

        /// <summary>
        /// Source and Target are yielded even when they are null, followed by two entries per
        /// column pair, so two pairs give six entries. Pair entries sit under a nested location,
        /// the columns label followed by Source or Target.
        /// </summary>
        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            yield return new LocatedObject<object>(Source, location.AppendProperty(Properties.Resources.PassColumns_Source));
            yield return new LocatedObject<object>(Target, location.AppendProperty(Properties.Resources.PassColumns_Target));

            if (PassValueItems != null)
            {
                foreach (var item in PassValueItems)
                {
                    yield return new LocatedObject<object>(item.SourceCell, location.AppendProperty(Properties.Resources.PassColumns_DisplayName).AppendProperty(Properties.Resources.PassColumns_Source));
                    yield return new LocatedObject<object>(item.TargetCell, location.AppendProperty(Properties.Resources.PassColumns_DisplayName).AppendProperty(Properties.Resources.PassColumns_Target));
                }
            }
        }

        /// <summary>
        /// Unlike GetFormulaReferObjects, the entries for column pairs use a flat location labelled
        /// SourceColumn or TargetColumn. Any null object gives a null Value instead of an
        /// exception.
        /// </summary>
        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            yield return new FindResultItem { Location = location.AppendProperty(Properties.Resources.PassColumns_Source), Value = Source?.ToString() };
            yield return new FindResultItem { Location = location.AppendProperty(Properties.Resources.PassColumns_Target), Value = Target?.ToString() };

            if (PassValueItems != null)
            {
                foreach (var passValueItem in PassValueItems)
                {
                    yield return new FindResultItem { Location = location.AppendProperty(Properties.Resources.PassColumns_SourceColumn), Value = passValueItem?.SourceCell?.ToString() };
                    yield return new FindResultItem { Location = location.AppendProperty(Properties.Resources.PassColumns_TargetColumn), Value = passValueItem?.TargetCell?.ToString() };
                }
            }
        }

        /// <summary>
        /// Reports the column-pair list as a single property. In Add mode each reported item has
        /// IsPrimaryKey forced to false, and in any other mode the list goes out unchanged.
        /// </summary>
        public DiffUpdateInfo GetDiffUpdateInfo()
        {
            DiffUpdateInfo diffUpdateInfo = new DiffUpdateInfo() { Properties = new List<DiffAddPropertyInfo>() };

            if (ImportMode == ImportMode.Add)
            {
                diffUpdateInfo.Properties = diffUpdateInfo.Properties.Append(new DiffAddPropertyInfo()
                {
                    PropertyName = Properties.Resources.PassColumns_DisplayName,
                    PropertyValue = PassValueItems?.Select(item =>
                    {
                        // Select is deferred and works on the command's own PassValueItem objects,
                        // not copies. The flag is therefore cleared on those stored items at the
                        // moment the consumer enumerates the sequence.
                        item.IsPrimaryKey = false;
                        return item;
                    })
                });
            }
            else
            {
                diffUpdateInfo.Properties = diffUpdateInfo.Properties.Append(new DiffAddPropertyInfo()
                {
                    PropertyName = Properties.Resources.PassColumns_DisplayName,
                    PropertyValue = PassValueItems
                });
            }

            return diffUpdateInfo;
        }


        /// <summary>
        /// Runs only when there is at least one column pair, and fills only the properties that are
        /// still null, so settings that already have Source and Target stay as they are.
        /// </summary>
        public void Upgrade(ISupportUpgradeContext context)
        {
            if (PassValueItems == null || PassValueItems.Count == 0)
            {
                return;
            }

            if (Source == null)
            {
                // Takes the first pair's SourceCell whatever its type, which may be a column-name
                // string rather than a reference.
                Source = PassValueItems.FirstOrDefault()?.SourceCell;
            }

            if (Target == null)
            {
                // Uses the same rule as TargetPage: the first TargetCell that is a formula
                // reference, or null if there is none.
                Target = PassValueItems.Find(i => (i.TargetCell as IFormulaReferObject) != null)?.TargetCell;
            }
        }
    }

    /// <summary>
    /// One column pair. Each side is either a formula reference to a list-view cell or a
    /// column-name string, and the designer's checks accept both forms.
    /// </summary>
    public class PassValueItem : ICloneable
    {
        [ResourcesDisplayName("PassColumns_SourceColumn")]
        [FormulaProperty(CanSelectResource = false)]
        public object SourceCell { get; set; }

        [ResourcesDisplayName("PassColumns_TargetColumn")]
        [FormulaProperty(CanSelectResource = false)]
        public object TargetCell { get; set; }

        [ResourcesDisplayName("PassColumns_ReferenceColumn")]
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// Delegates the whole copy to PluginUtilities.CommonClone rather than copying the three
        /// properties by hand.
        /// </summary>
        public object Clone()
        {
            return PluginUtilities.CommonClone(this);
        }
    }
}
