/*
 * HTTP body that holds an object serialized by Newtonsoft.Json as UTF-8 application/json text.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace OperateFilesCommand
{
    public class JsonContent : StringContent
    {
        public JsonContent(object data)
            : base(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json")
        { }
    }
}
