using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;
using PostDataToWebApi.Properties;

namespace PostDataToWebApi
{
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH,
    }

    public enum DataItemType
    {
        Simple,
        Object,
        Array,
        ListViewData,
    }

    /// <summary>
    /// All: every configured item once. Count: Count items, the first repeated past the configured ones.
    /// </summary>
    public enum ArrayCountMode
    {
        All,
        Count,
    }

    public interface IContainsDataItems
    {
        List<DataItem> Data { get; }

        /// <summary>The items are sent as one JSON string instead of as a structure.</summary>
        bool IsStringify { get; }
    }

    /// <summary>
    /// One named piece of the data sent: a formula value (Simple), an object or array of further
    /// items, or a list view's column.
    /// </summary>
    public class DataItem
    {
        public DataItem()
        {
        }

        public DataItem(string name, DataItemType dataItemType)
        {
            Name = name;
            DataItemType = dataItemType;
            Data = dataItemType switch
            {
                DataItemType.Object => new ObjectData(),
                DataItemType.Array => new ArrayData(),
                DataItemType.ListViewData => new ListViewData(),
                _ => null,
            };
        }

        public string Name { get; set; }

        public DataItemType DataItemType { get; set; }

        public object Data { get; set; }
    }

    public class ObjectData : IContainsDataItems
    {
        public List<DataItem> Data { get; set; } = new List<DataItem>();

        public bool IsStringify { get; set; }
    }

    public class ArrayData : IContainsDataItems
    {
        public List<DataItem> Data { get; set; } = new List<DataItem>();

        public object Count { get; set; }

        public ArrayCountMode CountMode { get; set; }

        public bool IsStringify { get; set; }
    }

    public class ListViewData
    {
        public object ListViewName { get; set; }

        public object ColumnName { get; set; }
    }

    public static class DataItemHelper
    {
        /// <summary>The item's name; the root item, which has none, shows as Data.</summary>
        public static string GetNameDisplay(DataItem dataItem)
        {
            return string.IsNullOrEmpty(dataItem?.Name) ? Resources.Data : dataItem.Name;
        }

        public static bool CommandScopeInServerSide(CommandScope scope)
        {
            return (scope & CommandScope.Server) != 0;
        }
    }

    /// <summary>A request header as saved: its name and value, each a formula.</summary>
    public class RequestHeaderSaveAndLoad
    {
        public object Type { get; set; }

        public object Value { get; set; }
    }

    public static class RequestHeaderSaveAndLoadHelp
    {
        public static string GetNameDisplay(RequestHeaderSaveAndLoad requestHeader)
        {
            return requestHeader?.Type?.ToString() ?? Resources.RequestHeaders;
        }
    }
}
