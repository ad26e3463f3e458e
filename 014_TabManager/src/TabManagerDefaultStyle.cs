/*
 * Constant strings for the tab fore and back colors in the normal, hover and active states, plus a
 * style template key.
 */
namespace TabManager {
    static class TabManagerDefaultStyle {
        // Colors
        public const string TabForeColor = "Text 2";
        public const string TabForeColorHover = "Text2 25";
        public const string TabForeColorActive = "Text2 -80";
        public const string TabBackColor = "Background 2";
        public const string TabBackColorHover = "Background 2 10";
        public const string TabBackColorActive = "Background 2 75";
        /// <summary>
        /// Same string as the default template key that the style template attribute returns when
        /// the new style is off.
        /// </summary>
        public const string StyleKey = "_RS_Dark_ThemeStyle2";
    }
}
