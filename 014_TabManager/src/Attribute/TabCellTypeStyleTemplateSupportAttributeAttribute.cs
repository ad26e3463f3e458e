/*
 * Declares the style template support of the tab cell type: one styleable part named "TabItem",
 * preview size, and the preset templates. The constructor builds the template part and then loads
 * the presets from a script file in the plugin's Resources/StyleTemplate folder. The file's text
 * is adjusted and parsed as JSON into template objects. The default template key is chosen on
 * every read, from whether the new style mode is active.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using Newtonsoft.Json;
using TabManager.Properties;

namespace TabManager.Attribute
{
    [CellTypeStyleTemplateDisplayName(Name = nameof(TabManager.Properties.Resources.TabPlugin), ResourceType = typeof(TabManager.Properties.Resources))]
    public class TabCellTypeStyleTemplateSupportAttributeAttribute : CellTypeStyleTemplateSupportAttribute
    {
        /// <summary>
        /// Key returned by DefaultTemplateKey when the new style is off;
        /// TabManagerDefaultStyle.StyleKey holds the same string.
        /// </summary>
        private const string _oldFashionDefaultTemplateKey = "_RS_Dark_ThemeStyle2"; 
        private const string _newFashionDefaultTemplateKey = "_RS_NewFashionStyle1"; 

        /// <summary>
        /// Parsed preset list. This is an instance field, so each new attribute instance reads and
        /// parses the file again.
        /// </summary>
        private List<CellTypeStyleTemplate> _preDefineStyles;

        public TabCellTypeStyleTemplateSupportAttributeAttribute()
        {
            // The single part supports hover enter, hover leave and selected states, and these
            // five style kinds.
            var supportStyles = SupportStyles.BackColor | SupportStyles.Font | SupportStyles.HorizontalAlignment |
                                SupportStyles.FrameLine | SupportStyles.VerticalAlignment;
            TemplateParts = new List<TemplatePart>()
            {
                new TemplatePart()
                {
                    Name = "TabItem",
                    SupportStates = CellStates.HoverEnter | CellStates.HoverLeave | CellStates.Selected,
                    SupportStyles = supportStyles,
                }
            };

            PresetTemplates = MakePresetStyleTemplates();
        }

        public override double PreviewHeight => 100;
        public override double PreviewWidth => 200;
        public override List<TemplatePart> TemplateParts { get; }
        public override List<CellTypeStyleTemplate> PresetTemplates { get; }
        public override string DefaultTemplateKey {
            get
            {
                if (CommonUtilities.StyleUtilities.IsUseNewStyle())
                {
                    return _newFashionDefaultTemplateKey;
                }
                return _oldFashionDefaultTemplateKey;
            }
        }


        /// <summary>
        /// Finds the plugin folder, reads TabManager.js beneath it, strips the trailing semicolon
        /// and deserializes the rest.
        /// </summary>
        private List<CellTypeStyleTemplate> MakePresetStyleTemplates()
        {
            if (_preDefineStyles == null)
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                string path = string.Empty;
                // Location is empty for assemblies loaded from bytes, so the folder then comes
                // from the plugin utilities' map. If neither source gives a folder, path stays
                // empty and the file is resolved against the current directory.
                if (!string.IsNullOrEmpty(assembly.Location))
                {
                    path = Path.GetDirectoryName(assembly.Location);
                }
                else if (PluginUtilities.AssemblyLocationDictionary.ContainsKey(assembly))
                {
                    path = PluginUtilities.AssemblyLocationDictionary[assembly];
                }

                var fullPath = Path.GetFullPath(Path.Combine(path, @"Resources", "StyleTemplate", "TabManager.js"));
                var text = File.ReadAllText(fullPath);

                // Removes only the ';' of the last "];", so the array closes the JSON. For example
                // "[{}];\n" has index 3, giving "[{}]" + "\n". When "];" is absent, or sits at
                // index 0, the text is parsed unchanged.
                int index = text.LastIndexOf("];");
                if (index > 0)
                {
                    text = text[..(index + 1)] + text.Substring(index + 2, text.Length - index - 2);
                }

                _preDefineStyles = FromJsonString<List<CellTypeStyleTemplate>>(text);
            }

            return _preDefineStyles;
        }


        /// <summary>
        /// A null input returns default(T). TypeNameHandling.Auto lets "$type" entries in the JSON
        /// pick concrete types, and parsed dates are converted to local time.
        /// </summary>
        public static T FromJsonString<T>(string str)
        {
            if (str == null)
            {
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(str, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
            });
        }
    }
}
