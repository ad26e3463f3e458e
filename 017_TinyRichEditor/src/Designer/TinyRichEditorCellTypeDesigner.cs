/*
 * Supplies the design-time behaviour of the rich editor cell type: a headless-browser preview of
 * the cell, and a multi-line, resource-aware text editor for the WaterMark property.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System.Windows;
using System.ComponentModel;


namespace TinyRichEditor.Designer
{
    public class TinyRichEditorCellTypeDesigner : CellTypeDesigner<TinyRichEditorCellType>
    {
        public override FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            // The page help text is recomputed before every redraw, so the preview passes current
            // text to the rendering script instead of a value captured once.
            return drawingHelper.GetHeadlessBrowserPreviewControl(
                new GetHeadlessBrowserPreviewControlOptions()
                {
                    GenerateCustomArgs = () => new object[] { drawingHelper.GetHelpTextForPage() },
                    RegenerateCustomArgsOnEachDrawing = true
                });
        }

        public override GrapeCity.Forguncy.Plugin.EditorSetting GetEditorSetting(PropertyDescriptor property, IBuilderContext builderContext)
        {
            // Only WaterMark gets the custom editor; all other properties keep the base editor.
            if (property.Name == nameof(TinyRichEditorCellType.WaterMark))
            {
                return new TextEditorSetting(){AcceptsReturn = true, CanSelectResource = true};
            }
            return base.GetEditorSetting(property, builderContext);

        }
    }
}
