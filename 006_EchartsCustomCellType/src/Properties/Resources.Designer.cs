namespace EchartsCustomCellType.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    public class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("EchartsCustomCellType.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string BaiduMapAK => ResourceManager.GetString("BaiduMapAK", resourceCulture);

        public static string BaiduMapAKDescription => ResourceManager.GetString("BaiduMapAKDescription", resourceCulture);

        public static string BindingTableOptions => ResourceManager.GetString("BindingTableOptions", resourceCulture);

        public static string CellType_Echarts => ResourceManager.GetString("CellType_Echarts", resourceCulture);

        public static string CellTypeName => ResourceManager.GetString("CellTypeName", resourceCulture);

        public static string ClickCommand => ResourceManager.GetString("ClickCommand", resourceCulture);

        public static string ClickRunBtnToViewResult => ResourceManager.GetString("ClickRunBtnToViewResult", resourceCulture);

        public static string Comma => ResourceManager.GetString("Comma", resourceCulture);

        public static string Confirm => ResourceManager.GetString("Confirm", resourceCulture);

        public static string Dark => ResourceManager.GetString("Dark", resourceCulture);

        public static string DataSourceBinding => ResourceManager.GetString("DataSourceBinding", resourceCulture);

        public static string DataSourceName => ResourceManager.GetString("DataSourceName", resourceCulture);

        public static string DataSourceTypeDisplayList => ResourceManager.GetString("DataSourceTypeDisplayList", resourceCulture);

        public static string DestoryInstanceAndRun => ResourceManager.GetString("DestoryInstanceAndRun", resourceCulture);

        public static string EchartsConfig => ResourceManager.GetString("EchartsConfig", resourceCulture);

        public static string EchartsTheme => ResourceManager.GetString("EchartsTheme", resourceCulture);

        public static string EditorTheme => ResourceManager.GetString("EditorTheme", resourceCulture);

        public static string HideLoading => ResourceManager.GetString("HideLoading", resourceCulture);

        public static string ImageDataSources => ResourceManager.GetString("ImageDataSources", resourceCulture);

        public static string ImageDataSourcesDefaultName => ResourceManager.GetString("ImageDataSourcesDefaultName", resourceCulture);

        public static string ImageName => ResourceManager.GetString("ImageName", resourceCulture);

        public static string InitParamValues => ResourceManager.GetString("InitParamValues", resourceCulture);

        public static string JSONDataSources => ResourceManager.GetString("JSONDataSources", resourceCulture);

        public static string JSONDataSourcesDefaultName => ResourceManager.GetString("JSONDataSourcesDefaultName", resourceCulture);

        public static string JSONDataSourcesDesc => ResourceManager.GetString("JSONDataSourcesDesc", resourceCulture);

        public static string JSONDemo => ResourceManager.GetString("JSONDemo", resourceCulture);

        public static string JSONString => ResourceManager.GetString("JSONString", resourceCulture);

        public static string keepJSONDataSouce => ResourceManager.GetString("keepJSONDataSouce", resourceCulture);

        public static string Lang => ResourceManager.GetString("Lang", resourceCulture);

        public static string Light => ResourceManager.GetString("Light", resourceCulture);

        public static string Local => ResourceManager.GetString("Local", resourceCulture);

        public static string NameNotValid => ResourceManager.GetString("NameNotValid", resourceCulture);

        public static string parseJSONDataError => ResourceManager.GetString("parseJSONDataError", resourceCulture);

        public static string ReloadEditor => ResourceManager.GetString("ReloadEditor", resourceCulture);

        public static string ReloadGraph => ResourceManager.GetString("ReloadGraph", resourceCulture);

        public static string RenderMode => ResourceManager.GetString("RenderMode", resourceCulture);

        public static string RenderModeTips => ResourceManager.GetString("RenderModeTips", resourceCulture);

        public static string ResetEcharts => ResourceManager.GetString("ResetEcharts", resourceCulture);

        public static string Run => ResourceManager.GetString("Run", resourceCulture);

        public static string SelectImage => ResourceManager.GetString("SelectImage", resourceCulture);

        public static string SetJSONDataSource => ResourceManager.GetString("SetJSONDataSource", resourceCulture);

        public static string SetJSONDataSourceDemo => ResourceManager.GetString("SetJSONDataSourceDemo", resourceCulture);

        public static string ShowLoading => ResourceManager.GetString("ShowLoading", resourceCulture);

        public static string TableDataSources => ResourceManager.GetString("TableDataSources", resourceCulture);

        public static string TableDataSourcesDefaultName => ResourceManager.GetString("TableDataSourcesDefaultName", resourceCulture);

        public static string Title => ResourceManager.GetString("Title", resourceCulture);

        public static string viewCurrentOption => ResourceManager.GetString("viewCurrentOption", resourceCulture);
    }
}
