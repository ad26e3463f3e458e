using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace HanaDbWrapper {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder 自动生成的
    // 类是通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCodeAttribute()]
    [CompilerGeneratedAttribute()]
    public class Resource {
        
        private static ResourceManager resourceMan;
        
        private static CultureInfo resourceCulture;
        
        [DebuggerNonUserCodeAttribute()]
        [CompilerGeneratedAttribute()]
        internal Resource() {
        }
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        [DebuggerNonUserCodeAttribute()]
        [CompilerGeneratedAttribute()]
        public static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new ResourceManager("HanaDbWrapper.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        [DebuggerNonUserCodeAttribute()]
        [CompilerGeneratedAttribute()]
        public static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string DataProvider_Hana {
            get {
                return ResourceManager.GetString("DataProvider_Hana", resourceCulture);
            }
        }
        
        public static string DataProvider_Hana_DataSource_Description {
            get {
                return ResourceManager.GetString("DataProvider_Hana_DataSource_Description", resourceCulture);
            }
        }
        
        public static string DataProvider_Hana_Description {
            get {
                return ResourceManager.GetString("DataProvider_Hana_Description", resourceCulture);
            }
        }
        
        public static string DataProvider_Hana_Short {
            get {
                return ResourceManager.GetString("DataProvider_Hana_Short", resourceCulture);
            }
        }
        
        public static string DataSource_Hana {
            get {
                return ResourceManager.GetString("DataSource_Hana", resourceCulture);
            }
        }
    }
}
