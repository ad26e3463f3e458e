/*
 * Holds the source cell, JSON path and sample JSON shared by both JSON commands. It also provides
 * the base lists of formula references and searchable values, which each command extends after
 * yielding these first.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.Collections.Generic;
using System.ComponentModel;

namespace JsonDataSource
{
    public abstract class JsonDataSourceCommandBase : Command, IReferenceFormula, IPropertySearchable
    {
        /// <summary>
        /// nameof gives the key "SourceCell", which ResourcesDisplayNameAttribute looks up in the
        /// resource table to get the shown label.
        /// </summary>
        [DefaultValue(null)]
        [ResourcesDisplayName(nameof(SourceCell))]
        public object SourceCell { get; set; }

        [DefaultValue(null)]
        [ResourcesDisplayName(nameof(JsonPath))]
        public string JsonPath { get; set; }

        [PageMetadataJsonIgnore]
        [DefaultValue(null)]
        [ResourcesDisplayName(nameof(Properties.Resources.SetSampleJson))]
        public string SampleJson { get; set; }

        /// <summary>
        /// Yields nothing when no source cell is set.
        /// </summary>
        public virtual IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            if (SourceCell != null)
            {
                yield return new LocatedObject<object>(SourceCell, location.AppendProperty(Properties.Resources.SourceCell));
            }
        }

        /// <summary>
        /// Each non-empty value adds one result, in the order path, sample JSON, source cell.
        /// </summary>
        public virtual IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            if (!string.IsNullOrEmpty(JsonPath))
            {
                yield return new FindResultItem { Location = location.AppendProperty(Properties.Resources.JsonPath), Value = JsonPath };
            }

            if (!string.IsNullOrEmpty(SampleJson))
            {
                yield return new FindResultItem { Location = location.AppendProperty(Properties.Resources.SampleJson), Value = SampleJson };
            }

            if (SourceCell != null)
            {
                yield return new FindResultItem { Location = location.AppendProperty(Properties.Resources.SourceCell), Value = SourceCell?.ToString() };
            }
        }
    }
}
