/*
 * Supplies the designer with a live chart preview and with the editor for the Config property.
 * DataSourceProvider turns the cell type's table data sources into row data or column schemes. It
 * uses whichever host service it was built with: the drawing helper while the preview is painted,
 * or the builder context while properties are edited. The preview asks a new provider for all rows
 * when it generates its arguments. It then passes the resulting name-to-rows dictionary as its
 * single custom argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;

namespace EchartsCustomCellType.Designer
{
    class DataSourceProvider
    {
        private readonly EchartsCustomCellTypeCellType _reportSheetCellType;

        /// <summary>
        /// Only one of these two services is set, depending on which constructor was used; the
        /// other stays null.
        /// </summary>
        private readonly IDrawingHelper _drawingHelper;

        private readonly IBuilderContext _builderContext;

        public DataSourceProvider(EchartsCustomCellTypeCellType reportSheetCellType, IDrawingHelper drawingHelper)
        {
            _reportSheetCellType = reportSheetCellType;
            _drawingHelper = drawingHelper;
        }

        public DataSourceProvider(EchartsCustomCellTypeCellType reportSheetCellType, IBuilderContext builderContext)
        {
            _reportSheetCellType = reportSheetCellType;
            _builderContext = builderContext;
        }

        /// <summary>
        /// Prefers the drawing helper when it is set. With neither service set it yields null, and
        /// GetDataSourceAsync then stores null as that source's rows.
        /// </summary>
        private async Task<List<Dictionary<object, object>>> GetDataSourceByBindingDataSourceAsync(IBindingDataSource bindingDataSource)
        {
            if (this._drawingHelper != null)
            {
                return await this._drawingHelper.GetDataByBindingDataSourceAsync(bindingDataSource);
            }

            if (this._builderContext != null)
            {
                return await this._builderContext.GetDataByBindingDataSourceAsync(bindingDataSource, new GetDataByBindingDataSourceOptions
                {
                    IgnoreException = true
                });
            }

            return null;
        }

        public async Task<Dictionary<String, List<Dictionary<object, object>>>> GetDataSourceAsync()
        {
            Dictionary<string, List<Dictionary<object, object>>> result = new Dictionary<string, List<Dictionary<object, object>>>();

            if (this._reportSheetCellType.DataSources != null)
            {

                // All queries start at once and run concurrently. The array keeps the order of
                // DataSources, so the index in the loop below pairs each result with its source.
                var tasks = this._reportSheetCellType.DataSources.Select(i => this.GetDataSourceByBindingDataSourceAsync(i.BindingTableOptions)).ToArray();

                await Task.WhenAll(tasks);

                for (int i = 0; i < tasks.Length; i++)
                {
                    // A duplicate name keeps the first source's rows. For example, sources named
                    // a, a and b give keys a (from index 0) and b.
                    if (!result.ContainsKey(this._reportSheetCellType.DataSources[i].Name))
                    {
                        result.Add(this._reportSheetCellType.DataSources[i].Name, tasks[i].Result);
                    }
                }

            }

            return result;
        }

        public Dictionary<string, List<ColumnScheme>> GetDataSourceStructure()
        {
            // Column schemes come only from the builder context, so a provider built with the
            // drawing helper cannot serve this call.
            if (this._builderContext == null)
            {
                throw new Exception("builderContext is null");
            }

            Dictionary<string, List<ColumnScheme>> dataSources = new Dictionary<string, List<ColumnScheme>>();

            if (this._reportSheetCellType.DataSources != null)
            {

                foreach (var item in this._reportSheetCellType.DataSources)
                {

                    // Assigning through the indexer means a repeated name keeps the last source's
                    // columns, the opposite of GetDataSourceAsync.
                    dataSources[item.Name] = this._builderContext.GetColumnSchemeByBindingDataSource(item.BindingTableOptions);
                }

            }


            return dataSources;
        }
    }

    public class EchartsCustomCellTypeCellTypeDesigner : CellTypeDesigner<EchartsCustomCellTypeCellType>
    {
        public override FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            var headlessHelper = drawingHelper;
            // GenerateCustomArgsAsync builds a new provider on each call, so the rows follow the
            // cell type's current DataSources list.
            return headlessHelper.GetHeadlessBrowserPreviewControl(new GetHeadlessBrowserPreviewControlOptions
            {
                GenerateCustomArgsAsync = async ()=>
                {
                    var value=await new DataSourceProvider(this.CellType, drawingHelper).GetDataSourceAsync();
                    return new object[] { value };
                },
                EffectPreviewPropertyNames = new string[] { "EChartTitle", "DataSources", "JSONDataSources", "ImageDataSource", "Config", "BaiduMapAK" }
            });
        }

        public override EditorSetting GetEditorSetting(System.ComponentModel.PropertyDescriptor property, IBuilderContext builderContext)
        {
            // Config gets a hyperlink that runs ConfigCommand, built with the builder context and
            // this cell type; every other property keeps the default editor.
            if (property.Name == "Config")
            {
                return new HyperlinkEditorSetting(new ConfigCommand(builderContext, this.CellType));
            }

            return base.GetEditorSetting(property, builderContext);
        }
    }
}
