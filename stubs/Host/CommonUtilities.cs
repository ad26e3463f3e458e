// Stand-in for the host's shared utilities assembly: the view-model base class that the plug-ins'
// editors derive from.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CommonUtilities
{
    public class PropertyChangedObjectBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace CommonUtilities
{
    public class MigrateInfo
    {
        public string TableSchema { get; set; }
        public string TableName { get; set; }
    }
}

namespace CommonUtilities.Log
{
    public static class ContextHeaderUtils
    {
        /// <summary>Tags a request to the host's services with an id that ties it to this call.</summary>
        public static void AddContextId(System.Net.Http.HttpRequestMessage request) =>
            request.Headers.Add("ContextId", System.Guid.NewGuid().ToString());
    }
}

namespace CommonUtilities
{
    public static class StyleUtilities
    {
        /// <summary>Whether the application uses the host's newer style set; here it does not.</summary>
        public static bool IsUseNewStyle() => false;
    }
}
