/*
 * Sends one HTTP request per server-side run to a URL computed from a formula, builds its query
 * string, headers and body from configured data items, and stores a successful response in a named
 * parameter. ExecuteAsync resolves the URL through GetTargetUrlAsync, which adds a query string
 * for GET and DELETE. PostRequestAsync then creates a short-lived HttpClient over the shared
 * static handler, puts the evaluated headers on it, builds the body with GetPostDataContentAsync
 * and sends the request under a token bounded by Timeout. EvaluateItemDataAsync turns data items
 * into dictionaries, lists or plain values, which are sent as JSON or flattened into form or query
 * pairs by ConvertJsonDataToFormData; UseJsonAsBody replaces them with raw JSON text. The
 * remaining public members serve the designer with formula references, searchable text, the
 * generated parameter and diff display.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.Plugin.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PostDataToWebApi.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace PostDataToWebApi
{
    /// <summary>
    /// The designer type is named by an assembly-qualified string, and the icon is loaded from an
    /// embedded resource through a WPF pack URI.
    /// </summary>
    [Designer("PostDataToWebApi.PostDataCommandDesigner, PostDataToWebApi")]
    [Icon("pack://application:,,,/PostDataToWebApi;component/Resources/Icon.png")]
    public class PostDataCommand : Command, IReferenceFormula, IPropertySearchable, ICommandExecutableInServerSideAsync,
        IServerCommandParamGenerator, ISupportDiff
    {
        /// <summary>
        /// Shared by every execution for its connections. Each request gets its own HttpClient on
        /// it, so the headers written to DefaultRequestHeaders belong to that request alone.
        /// </summary>
        private static HttpClientHandler _httpClientHandler;

        /// <summary>
        /// Measured in seconds. It serves as both the DefaultValue attribute and the initializer of
        /// Timeout, so a new command waits at most 100 seconds.
        /// </summary>
        public const int DEFAULT_TIMEOUT_IN_SECONDS = 100;

        /// <summary>
        /// Root of the data tree, starting as an Object item with a null name. Its DataItemType
        /// decides how the body and the GET/DELETE query are encoded, and UseJsonAsBody makes it
        /// ignored for both.
        /// </summary>
        [ResourcesDisplayName("Data")]
        [DiffTypeNameIgnore]
        public DataItem PostData { get; set; } = new DataItem(null, DataItemType.Object);

        /// <summary>
        /// Serialized as the enum member's name, and written even when it equals the POST default.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [ResourcesDisplayName("HttpMethodIs")]
        public HttpMethod Method { get; set; } = HttpMethod.POST;

        /// <summary>
        /// When true, the body comes from JsonString instead of PostData, and no query string is
        /// added for GET or DELETE. For GET it also decides whether a body is attached at all.
        /// </summary>
        [DefaultValue(false)]
        [DiffJsonIgnore]
        public bool UseJsonAsBody { get; set; } = false;

        /// <summary>
        /// Formulas embedded in the text are evaluated and keywords replaced before sending. It is
        /// read only when UseJsonAsBody is true.
        /// </summary>
        [ResourcesDisplayName("Radio_JSON")]
        public string JsonString { get; set; }

        /// <summary>
        /// Typed as object so it can hold a formula. ExecuteAsync accepts only a string result from
        /// evaluating it.
        /// </summary>
        [ResourcesDisplayName("WebUrl_Header")]
        public object WebUrl { get; set; }

        /// <summary>
        /// Name of the parameter that receives the response of a successful request. If it is null
        /// or empty, the response is not stored.
        /// </summary>
        [VariableNameProperty]
        [ResourcesDisplayName("LocationIndicator_NewParameter")]
        public string NewParameter { get; set; }

        /// <summary>
        /// Each entry's Type and Value are formulas for a header name and its value. Null means no
        /// custom headers.
        /// </summary>
        [ResourcesDisplayName("RequestHeaders")]
        public List<RequestHeaderSaveAndLoad> Header { get; set; }

        /// <summary>
        /// In this class the two callback scripts are read only by EnumSearchableProperty, which
        /// offers them to search.
        /// </summary>
        [ResourcesDisplayName("LocationIndicator_SuccessCallback")]
        public string SuccessCallback { get; set; } = $"{ Resources.CallbackRemind_Success }{Environment.NewLine}//console.log(result);";

        [ResourcesDisplayName("LocationIndicator_ErrorCallback")]
        public string ErrorCallback { get; set; } = $"{ Resources.CallbackRemind_Error }{Environment.NewLine}console.error(error);";

        /// <summary>
        /// Measured in seconds. Null or 0 disables the limit in PostRequestAsync, and fractions are
        /// kept by TimeSpan.FromSeconds, so 2.5 cancels after two and a half seconds.
        /// </summary>
        [DefaultValue(DEFAULT_TIMEOUT_IN_SECONDS)]
        [ResourcesDisplayName("Timeout")]
        public double? Timeout { get; set; } = DEFAULT_TIMEOUT_IN_SECONDS;

        /// <summary>
        /// Runs once before the type is first used, so the handler and its settings exist before
        /// any request.
        /// </summary>
        static PostDataCommand()
        {
           
            // GZip and Deflate responses are decompressed before their content is read, and the
            // process's default credentials are supplied. Every request shares these settings
            // through the single handler.
            var clientHttpHandle = new HttpClientHandler()
            {
                // 指定内容压缩形式
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                // 指定代理服务器上的认证凭据 
                UseDefaultCredentials = true,
            };

            _httpClientHandler = clientHttpHandle;
        }

        public override CommandScope GetCommandScope()
        {
            // Takes all scope flags with the ScheduledTask bit cleared, so the command is offered
            // everywhere except in scheduled tasks.
            return CommandScope.All & ~CommandScope.ScheduledTask;
        }

        /// <summary>
        /// Yields each formula the command holds, with its display path, in a fixed order: the
        /// WebUrl formula, every formula in the PostData tree, then each header's name and value
        /// formulas. Plain constant values yield nothing.
        /// </summary>
        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            if (WebUrl is IFormulaReferObject referObject)
            {
                yield return new LocatedObject<object>(WebUrl, location.AppendProperty(Resources.LocationIndicator_WebUrl));
            }

            // Paths for the data tree start with the root item's display name, and nested paths
            // extend from it.
            foreach (var locatedObject in EnumFormulaReferObject(location.AppendProperty(DataItemHelper.GetNameDisplay(PostData)), PostData))
            {
                yield return locatedObject;
            }

            if (Header != null)
            {
                foreach (var item in Header)
                {
                    foreach (var locatedObject in EnumFormulaReferObject(location.AppendProperty(RequestHeaderSaveAndLoadHelp.GetNameDisplay(item)), item ))
                    {
                        yield return locatedObject;
                    }
                }
            }
        }

        /// <summary>
        /// The header's name and value are checked separately, so a header with a constant name and
        /// a formula value yields only the value.
        /// </summary>
        public IEnumerable<LocatedObject<object>> EnumFormulaReferObject(LocationIndicator location, RequestHeaderSaveAndLoad requestHeaderSaveAndLoad) 
        {
            if (requestHeaderSaveAndLoad.Type is IFormulaReferObject typeReferObj)
            {
                yield return new LocatedObject<object>(requestHeaderSaveAndLoad.Type, location.AppendProperty(Resources.RequestHeadersType));
            }

            if (requestHeaderSaveAndLoad.Value is IFormulaReferObject valueReferObj)
            {
                yield return new LocatedObject<object>(requestHeaderSaveAndLoad.Value, location.AppendProperty(Resources.RequestHeadersValue));
            }
        }

        /// <summary>
        /// Recurses through the data tree by item type. A Simple item yields its value formula. An
        /// Array yields its Count formula, then each child under Value and a 1-based position. An
        /// Object yields each child under its display name. A ListViewData item yields its
        /// ListViewName and ColumnName formulas.
        /// </summary>
        public IEnumerable<LocatedObject<object>> EnumFormulaReferObject(LocationIndicator location, DataItem dataItem)
        {
            if (dataItem.DataItemType == DataItemType.Simple)
            {
                if (dataItem.Data is IFormulaReferObject valueRefer)
                {
                    yield return new LocatedObject<object>(valueRefer, location.AppendProperty(Resources.LocationIndicator_Value));
                }
            }
            else if (dataItem.DataItemType == DataItemType.Array)
            {
                var arrayData = dataItem.Data as ArrayData;
                // An array whose child list is null yields nothing, not even its Count formula.
                if (arrayData != null && arrayData.Data != null)
                {
                    if (arrayData.Count is IFormulaReferObject referObject)
                    {
                        yield return new LocatedObject<object>(referObject,
                            location.AppendProperty(Resources.LocationIndicator_Count));
                    }
                    var index = 0;

                    foreach (var item in arrayData.Data)
                    {
                        // index + 1 makes the path labels 1-based, so the first stored child is
                        // shown as item 1.
                        var setValueItems = EnumFormulaReferObject(location.AppendProperty(Resources.LocationIndicator_Value).AppendProperty(string.Format(Resources.LocationIndicator_CountFormat, index + 1)), item);
                        foreach (var setValueItem in setValueItems)
                        {
                            yield return setValueItem;
                        }
                        index++;
                    }
                }
            }
            else if (dataItem.DataItemType == DataItemType.Object)
            {
                var objectData = dataItem.Data as ObjectData;
                if (objectData != null && objectData.Data != null)
                {
                    foreach (var subDataItem in objectData.Data)
                    {
                        var setValueItems = EnumFormulaReferObject(location.AppendProperty(Resources.LocationIndicator_Value).AppendProperty(DataItemHelper.GetNameDisplay(subDataItem)), subDataItem);
                        foreach (var setValueItem in setValueItems)
                        {
                            yield return setValueItem;
                        }
                    }
                }
            }
            else if (dataItem.DataItemType == DataItemType.ListViewData)
            {
                // Data that is not actually a ListViewData yields nothing for this branch.
                var listViewData = dataItem.Data as ListViewData;
                if (listViewData != null)
                {
                    if (listViewData.ListViewName is IFormulaReferObject valueRefer)
                    {
                        yield return new LocatedObject<object>(valueRefer, location.AppendProperty(Resources.LocationIndicator_ListViewName));
                    }
                    if (listViewData.ColumnName is IFormulaReferObject columnRefer)
                    {
                        yield return new LocatedObject<object>(columnRefer, location.AppendProperty(Resources.LocationIndicator_ColumnName));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the formula walk, this yields the text of every searchable property, including
        /// plain values, in a fixed order: URL, data tree, headers, both callback scripts, then the
        /// new parameter name.
        /// </summary>
        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {

            // An unset WebUrl still yields an entry, with a null Value, so the location stays
            // listed.
            yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_WebUrl), Value = WebUrl?.ToString() };

            foreach (var findResultItem in EnumSearchableProperty(location.AppendProperty(DataItemHelper.GetNameDisplay(PostData)), PostData))
            {
                yield return findResultItem;
            }

            if (Header != null)
            {
                foreach (var item in Header)
                {
                    foreach (var locatedObject in EnumSearchableProperty(location.AppendProperty(RequestHeaderSaveAndLoadHelp.GetNameDisplay(item)), item))
                    {
                        yield return locatedObject;
                    }
                }
            }

            yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_SuccessCallback), Value = SuccessCallback };
            yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_ErrorCallback), Value = ErrorCallback };
            yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_NewParameter), Value = NewParameter };
        }

        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location, RequestHeaderSaveAndLoad requestHeaderSaveAndLoad)
        {

            // Name and value of one header are yielded as text, in that order.
            yield return new FindResultItem { Location = location.AppendProperty(Resources.RequestHeadersType), Value = requestHeaderSaveAndLoad.Type.ToString() };
            yield return new FindResultItem { Location = location.AppendProperty(Resources.RequestHeadersValue), Value = requestHeaderSaveAndLoad.Value.ToString() };
        }

        /// <summary>
        /// Every item yields its Name first, and its children follow the same path scheme as
        /// EnumFormulaReferObject. Unlike that method, an array's Count is yielded here even when
        /// the array has no child list.
        /// </summary>
        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location, DataItem dataItem)
        {

            yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_Name), Value = dataItem.Name };
            if (dataItem.DataItemType == DataItemType.Simple)
            {
                yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_Value), Value = dataItem.Data?.ToString() };
            }
            else if (dataItem.DataItemType == DataItemType.Array)
            {
                var arrayData = dataItem.Data as ArrayData;
                if (arrayData != null)
                {
                    yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_Count), Value = arrayData.Count?.ToString() };

                    if (arrayData.Data != null)
                    {
                        var index = 0;

                        foreach (var item in arrayData.Data)
                        {
                            var setValueItems = EnumSearchableProperty(location.AppendProperty(Resources.LocationIndicator_Value).AppendProperty(string.Format(Resources.LocationIndicator_CountFormat, index + 1)), item);

                            foreach (var setValueItem in setValueItems)
                            {
                                yield return setValueItem;
                            }
                            index++;
                        }
                    }
                }
            }
            else if (dataItem.DataItemType == DataItemType.Object)
            {
                var objectData = dataItem.Data as ObjectData;
                if (objectData != null && objectData.Data != null)
                {
                    foreach (var subDataItem in objectData.Data)
                    {
                        var setValueItems = EnumSearchableProperty(location.AppendProperty(Resources.LocationIndicator_Value).AppendProperty(DataItemHelper.GetNameDisplay(subDataItem)), subDataItem);
                        foreach (var setValueItem in setValueItems)
                        {
                            yield return setValueItem;
                        }
                    }
                }
            }
            else if (dataItem.DataItemType == DataItemType.ListViewData)
            {
                var listViewData = dataItem.Data as ListViewData;
                if (listViewData != null)
                {
                    yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_ListViewName), Value = listViewData.ListViewName?.ToString() };
                    yield return new FindResultItem { Location = location.AppendProperty(Resources.LocationIndicator_ColumnName), Value = listViewData.ColumnName?.ToString() };
                }
            }
        }

        public override string ToString()
        {
            // The localized command name is what the designer displays for this command.
            return Resources.PostDataCommand_Name;
        }

        /// <summary>
        /// 获得实际请求的URL
        /// </summary>
        /// <param name="dataContext"></param>
        /// <param name="targetUrl"></param>
        /// <returns></returns>
        private async Task<string> GetTargetUrlAsync(IServerCommandExecuteContext dataContext, string targetUrl)
        {
            // Trimming before the scheme test keeps leading spaces from making an absolute URL
            // look relative.
            targetUrl = targetUrl.Trim();
            if (!targetUrl.ToLower().StartsWith("http://") && !targetUrl.ToLower().StartsWith("https://"))
            {
                targetUrl = dataContext.AppBaseUrl.TrimEnd('/') + "/" + targetUrl.TrimStart('/');
            }
            // Only GET and DELETE carry data in the URL. The other methods send it only in the
            // body.
            if (Method == HttpMethod.GET || Method == HttpMethod.DELETE)
            {
                // This parse runs outside the try block in ExecuteAsync. A malformed URL therefore
                // makes new Uri throw out of ExecuteAsync instead of producing an error result.
                var targetUri = new Uri(targetUrl);
                var queryString = await GetQueryStringAsync(dataContext);
                if (!string.IsNullOrEmpty(queryString))
                {
                    targetUrl = targetUri.GetLeftPart(UriPartial.Path) + "?" + queryString;
                }
            }

            return targetUrl;
        }

        /// <summary>
        /// 发送请求前添加请求头
        /// </summary>
        /// <param name="dataContext"></param>
        /// <param name="httpClient"></param>
        /// <returns></returns>
        private async Task AddHttpHeaderAsync(IServerCommandExecuteContext dataContext, HttpClient httpClient)
        {
            httpClient.DefaultRequestHeaders.Clear();

            if (Header is null)
            {
                return;
            }

            Dictionary<string, string> logDic = new Dictionary<string, string>();
            foreach (var requestHeader in Header)
            {
                // Header names and values are formulas evaluated on every request, so they can
                // depend on the current context.
                var type = (await dataContext.EvaluateFormulaAsync(requestHeader.Type))?.ToString();
                var value = (await dataContext.EvaluateFormulaAsync(requestHeader.Value))?.ToString();
                // The unvalidated add keeps values that typed parsing would reject. A name the
                // request-header collection refuses, as it does content headers such as
                // Content-Type, stays off the client. SetHeadersForHttpContentAsync later finds
                // such names missing from DefaultRequestHeaders and places them on the content.
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation(type, value);
                // A repeated header name makes Dictionary.Add throw. ExecuteAsync's catch turns
                // that exception into a 500 result.
                logDic.Add(type, value);
            }
            if (logDic.Count > 0)
            {
                // Only header names reach the log, and every value is masked. For example, one
                // Authorization header logs as Header: { "Authorization": "***" }.
                var logItemCollect = logDic.Select<KeyValuePair<string, string>, string>(log => "\"" + log.Key + "\": \"***\"");
                dataContext.Log.AppendLine("Header: { " + string.Join(",", logItemCollect) + " }");
            }
        }

        private async Task<HttpResponseMessage> PostRequestAsync(IServerCommandExecuteContext dataContext, string targetUrl)
        {
            // The method name is logged before anything is sent, so even a request that later
            // fails shows which method was tried.
            dataContext.Log.AppendLine(Resources.Log_HttpMethodIs, Method.ToString());

            HttpResponseMessage httpResponse = null;
            // The client-level timeout is disabled so the configured Timeout property alone bounds
            // a request, through the CancellationTokenSource below.
            using var client = new HttpClient(_httpClientHandler, false) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
            // 发送http请求

            await AddHttpHeaderAsync(dataContext, client);

            using CancellationTokenSource cts = Timeout != null && Timeout != 0 ? new CancellationTokenSource(TimeSpan.FromSeconds((double)Timeout)) : new CancellationTokenSource();
            try
            {
                // With UseJsonAsBody, the JSON text travels as a GET body. Otherwise an empty body
                // is attached only when a configured header had to be placed on content, such as
                // Content-Type, so that the header is still sent.
                if (Method == HttpMethod.GET)//Get不能用content传数据，用UseJsonAsBody默认判断传输
                {
                    HttpContent httpContent = null;
                    if (UseJsonAsBody)
                    {
                        httpContent = await GetPostDataContentAsync(dataContext, client);
                    }
                    else
                    {
                        // This empty content is a placeholder that exists only to carry content
                        // headers.
                        var newHttpContent = new StringContent(string.Empty);
                        if (await SetHeadersForHttpContentAsync(newHttpContent, client, dataContext))
                        {
                            httpContent = newHttpContent;
                        }
                    }

                    HttpRequestMessage httpMessag = new HttpRequestMessage()
                    {
                        Method = System.Net.Http.HttpMethod.Get,
                        Content = httpContent,
                        RequestUri = new Uri(targetUrl)
                    };
                    // SendAsync is used because it accepts a request message that carries content
                    // for GET.
                    httpResponse = await client.SendAsync(httpMessag, cts.Token);
                }
                else if (Method == HttpMethod.POST)
                {
                    var httpContent = await GetPostDataContentAsync(dataContext, client);
                    // The body is read into text for the log before it is sent. Null content logs
                    // as null.
                    dataContext.Log.AppendLine(Resources.Log_PostDataIs, httpContent?.ReadAsStringAsync().Result);
                    httpResponse = await client.PostAsync(targetUrl, httpContent, cts.Token);
                }
                else if (Method == HttpMethod.PUT)
                {
                    var httpContent = await GetPostDataContentAsync(dataContext, client);
                    dataContext.Log.AppendLine(Resources.Log_PostDataIs, httpContent?.ReadAsStringAsync().Result);
                    httpResponse = await client.PutAsync(targetUrl, httpContent, cts.Token);
                }
                else if (Method == HttpMethod.DELETE)
                {
                    // DELETE sends the same data twice: in the URL query built by
                    // GetTargetUrlAsync and in the body.
                    var httpContent =  await GetPostDataContentAsync(dataContext, client);
                    HttpRequestMessage httpMessag = new HttpRequestMessage()
                    {
                        Method = System.Net.Http.HttpMethod.Delete,
                        Content = httpContent,
                        RequestUri = new Uri(targetUrl)
                    };
                    httpResponse = await client.SendAsync(httpMessag, cts.Token);
                }
                else if (Method == HttpMethod.PATCH)
                {
                    var httpContent = await GetPostDataContentAsync(dataContext, client);
                    // The PATCH method is created from its name, and the request carries the same
                    // body as POST and PUT.
                    HttpRequestMessage httpMessag = new HttpRequestMessage(new System.Net.Http.HttpMethod("PATCH"), new Uri(targetUrl)) {Content = httpContent};
                    httpResponse = await client.SendAsync(httpMessag, cts.Token);
                }
            }
            catch (TaskCanceledException exception)
            {
                // Comparing against this source's own token reports only the configured timeout as
                // a timeout. For example, Timeout 2.5 gives the Timeout_Message text filled with
                // 2.5. Any other cancellation is not rethrown, so the method goes on with
                // httpResponse still null.
                if (exception.CancellationToken == cts.Token)
                {
                    throw new Exception(string.Format(GetPluginResource("Timeout_Message"), Convert.ToDecimal(Timeout)));
                }
            }
            if (httpResponse != null)
            {
                // The response's ToString (status line and headers) is flattened onto one line for
                // the log.
                dataContext.Log.AppendLine(httpResponse.ToString().Replace(Environment.NewLine, " "));
            }

            return httpResponse;
        }

        /// <summary>
        /// Result codes: 500 for an empty URL or any exception inside the try block, the response
        /// status code for a non-success response, and a default result otherwise.
        /// </summary>
        public async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            // The as-cast treats a non-string result as empty. For example, a formula that yields
            // a number returns the WebUrlCantEmpty error.
            var webUrl = await dataContext.EvaluateFormulaAsync(WebUrl) as string;

            if (string.IsNullOrEmpty(webUrl))
            {
                return new ExecuteResult
                {
                    ErrCode = (int)HttpStatusCode.InternalServerError,
                    Message = GetPluginResource("WebUrlCantEmpty")
                };
            }

            // URL resolution, including evaluation of the query data, runs before the try block,
            // so its exceptions are not turned into a result here.
            webUrl = await GetTargetUrlAsync(dataContext, webUrl);

            dataContext.Log.AppendLine(Resources.Log_TargetUrlIs, webUrl);

            try
            {
                // 发送http请求
                HttpResponseMessage response = await PostRequestAsync(dataContext, webUrl);
                HttpContent responseContent = response.Content;
                // 如果response返回的状态码为200 
                if (response.IsSuccessStatusCode)
                {
                    // 将需要赋值的参数赋值
                    if (!string.IsNullOrEmpty(NewParameter))
                    {
                        // 判断response返回内容
                        if (responseContent.Headers.ContentType != null)
                        {
                            // 根据返回查询类型传递参数
                            if (responseContent.Headers.ContentType.MediaType.StartsWith("text/"))
                            {
                                // 如为text类型，直接添加
                                dataContext.Parameters[NewParameter] = await GetResultFromTextResponseAsync(responseContent);
                            }
                            else if (responseContent.Headers.ContentType.MediaType.Contains("application/json"))
                            {
                                // 如为json类型，以json返回
                                dataContext.Parameters[NewParameter] = await GetResultFromJsonResponseAsync(responseContent);
                            }
                            else
                            {
                                // 如是video、pdf等二进制类型，以文件存储传入
                                dataContext.Parameters[NewParameter] = await GetResultFromFileResponseAsync(responseContent);
                            }
                        }
                        else
                        {
                            // A response with no Content-Type uses the text handler, which still
                            // turns JSON-looking text into an object.
                            dataContext.Parameters[NewParameter] = await GetResultFromTextResponseAsync(responseContent);
                        }
                    }
                }
                else
                {
                    // http请求错误返回报错
                    string result = await responseContent.ReadAsStringAsync();
                    // ErrCode carries the real HTTP status, for example 404, and NewParameter is
                    // left unassigned.
                    return new ExecuteResult
                    {
                        ErrCode = (int)response.StatusCode,
                        // 优先展现返回的具体错误，如无错误，则展示返回的状态码全部内容
                        Message = string.IsNullOrEmpty(result) ? response.ToString() : result
                    };
                }

                // A success returns an empty result. When NewParameter is empty, the response body
                // is never read.
                return new ExecuteResult();
            }
            catch (Exception exception)
            {
                // This catches the timeout exception from PostRequestAsync, Content-Type parse
                // errors and JSON parse errors on the response. Only the message is kept, with
                // code 500.
                return new ExecuteResult
                {
                    ErrCode = (int)HttpStatusCode.InternalServerError,
                    Message = exception.Message
                };
            }
        }

        /// <summary>
        /// JSON is recognised only by the first and last characters, with no trimming. "{\"a\":1}"
        /// becomes a Newtonsoft JObject, while " {\"a\":1}" with a leading space stays a string.
        /// Bracketed text that is not valid JSON makes DeserializeObject throw, and ExecuteAsync
        /// catches that.
        /// </summary>
        private async Task<object> GetResultFromTextResponseAsync(HttpContent httpContent)
        {
            var result = await httpContent.ReadAsStringAsync();

            // 类似于json字符串
            if ((result.StartsWith("{") && result.EndsWith("}")) || (result.StartsWith("[") && result.EndsWith("]")))
            {
                // 转换json对象，方便使用该对象的.属性的方法进行访问
                return JsonConvert.DeserializeObject(result);
            }
            else
            {
                return result;
            }
        }

        private async Task<object> GetResultFromJsonResponseAsync(HttpContent httpContent)
        {
            var result = await httpContent.ReadAsStringAsync();
            // Untyped Newtonsoft deserialization yields a JObject, a JArray or a primitive,
            // depending on the body.
            return JsonConvert.DeserializeObject(result);
        }

        private async Task<Stream> GetResultFromFileResponseAsync(HttpContent httpContent)
        {
            // The response stream itself becomes the parameter value, so later consumers read the
            // binary content from it.
            return await httpContent.ReadAsStreamAsync();
        }

        /// <summary>
        /// 获得发送POST请求时的Body内容
        /// </summary>
        /// <param name="dataContext"></param>
        /// <param name="httpClient"></param>
        /// <returns></returns>
        private async Task<HttpContent> GetPostDataContentAsync(IServerCommandExecuteContext dataContext, HttpClient httpClient)
        {
            // The body stays null for PostData types other than Simple, Object or Array, such as
            // ListViewData, so such a request is sent without a body.
            HttpContent httpContent = null;

            if (UseJsonAsBody)
            {
                /// 直接对json串进行替换
                var jsonString = JsonString;
                // Formulas in the text are evaluated first, then keywords are replaced. A null
                // result carries on as null and ends as an empty body.
                jsonString = (await dataContext.EvaluateFormulaInContentAsync(jsonString, null))?.ToString();
                jsonString = await dataContext.ReplaceKeyWordAsync(jsonString);
                // The evaluated text is the JSON body itself, sent as it is.
                httpContent = new StringContent(jsonString ?? string.Empty, System.Text.Encoding.UTF8, "application/json");

            }
            else
            {
                // A Simple item sends its single evaluated value serialized as JSON. For example,
                // the text hello is sent as the quoted JSON string "hello" with an
                // application/json type.
                if (PostData.DataItemType == DataItemType.Simple)
                {
                    var data = await EvaluateItemDataAsync(dataContext, PostData);
                    httpContent = JsonContent.Create(data);
                }
                else if (PostData.DataItemType == DataItemType.Object || PostData.DataItemType == DataItemType.Array)
                {
                    // A stringified item has already been turned into JSON text by
                    // EvaluateItemDataAsync, so JsonContent writes it as one JSON string literal.
                    // A null value is serialized as JSON as well.
                    var objectData = PostData.Data as IContainsDataItems;
                    var data = await EvaluateItemDataAsync(dataContext, PostData);
                    if (data == null || objectData.IsStringify)
                    {
                        httpContent = JsonContent.Create(data);
                    }
                    else
                    {
                        // Otherwise the dictionary or list is flattened into form pairs. For
                        // example, {a:1, b:{c:"x"}, d:[true]} gives a=1&b%5Bc%5D=x&d%5B%5D=true.
                        var dataItems = new List<KeyValuePair<string, string>>();
                        ConvertJsonDataToFormData(data, "", dataItems);

                        var encodeStrings = dataItems.Select(i => System.Net.WebUtility.UrlEncode(i.Key) + "=" + System.Net.WebUtility.UrlEncode(i.Value));
                        // A null encoding lets StringContent fall back to UTF-8.
                        httpContent = new StringContent(string.Join("&", encodeStrings), encoding: null, "application/x-www-form-urlencoded");
                    }
                }
            }

            // 当不使用客户端配置的请求头，则判断是否有httpContent的头需要配置
            await SetHeadersForHttpContentAsync(httpContent, httpClient, dataContext);

            // Content headers are already applied at this point, so a configured Content-Type
            // replaces the type the body set, for example turning form data into another declared
            // type.
            return httpContent;
        }

        /// <summary>
        /// 设置请求的httpContent中的请求头，如果请求头包含头内容，且需要注入的内容写错到httpContent中，时间返回true；否则返回false
        /// </summary>
        /// <param name="httpContent"></param>
        /// <param name="httpClient"></param>
        /// <param name="dataContext"></param>
        /// <returns></returns>
        private async Task<bool> SetHeadersForHttpContentAsync(HttpContent httpContent, HttpClient httpClient, IServerCommandExecuteContext dataContext)
        {
            // Returns true once any header has been placed on the content, and the GET path uses
            // that to decide whether to attach its empty body. The header formulas are evaluated
            // here a second time per request.
            var hasContentHeader = false;
            if (Header != null && httpContent != null)
            {
                foreach (var requestHeader in Header)
                {
                    var headerName = (await dataContext.EvaluateFormulaAsync(requestHeader.Type))?.ToString();
                    var headerValue = (await dataContext.EvaluateFormulaAsync(requestHeader.Value))?.ToString();

                    /// 将Content类型头的赋值给content.headers  
                    if (headerName == "Content-Type")
                    {
                        // MediaTypeHeaderValue.Parse throws on an invalid value, which ends the
                        // request with an error result from ExecuteAsync.
                        httpContent.Headers.ContentType = MediaTypeHeaderValue.Parse(headerValue);
                        hasContentHeader = true;
                    }
                    else
                    {
                        // 将不是通过client.DefaultRequestHeaders传过去的请求头，放在content.headers中
                        if (!httpClient.DefaultRequestHeaders.TryGetValues(headerName, out IEnumerable<string> _))
                        {
                            if (httpContent.Headers.TryAddWithoutValidation(headerName, headerValue))
                            {
                                hasContentHeader = true;
                            }
                        }
                    }
                }
            }

            return hasContentHeader;
        }

        /// <summary>
        /// Flattens nested data into bracketed keys. A top-level key is plain and a nested key
        /// becomes parent[child]. A list element that is a container gets parent[index], while a
        /// plain element gets parent[] with no index. For example, {"u":{"n":"a"},"t":[1,{"x":2}]}
        /// gives u[n]=a, t[]=1 and t[1][x]=2. The index counts every element, so the object is
        /// numbered 1.
        /// </summary>
        private void ConvertJsonDataToFormData(object jsonData, string keyName, List<KeyValuePair<string, string>> result)
        {
            if (jsonData == null)
            {
                return;
            }
            // Only Dictionary<string, object> and List<object>, the shapes EvaluateItemDataAsync
            // builds, are walked. Any other top-level value adds no pairs.
            var dict = jsonData as Dictionary<string, object>;
            if (dict != null)
            {
                foreach (var keyValuePair in dict)
                {
                    var subKeyName = string.IsNullOrEmpty(keyName) ? keyValuePair.Key : keyName + "[" + keyValuePair.Key + "]";
                    var subValue = keyValuePair.Value;
                    if (subValue is Dictionary<string, object> || subValue is List<object>)
                    {
                        ConvertJsonDataToFormData(subValue, subKeyName, result);
                    }
                    else
                    {
                        // A null leaf becomes an empty string, so its key is still sent, as "k=".
                        var valueString = GetStringFromSimpleData(subValue) ?? string.Empty;
                        result.Add(new KeyValuePair<string, string>(subKeyName, valueString));
                    }
                }
            }
            else if (jsonData is List<object> list)
            {
                foreach (var (value, i) in list.Select((value, i) => (value, i)))
                {
                    if (value is Dictionary<string, object> || value is List<object>)
                    {
                        ConvertJsonDataToFormData(value, $"{keyName}[{i}]", result);
                    }
                    else
                    {
                        var valueString = GetStringFromSimpleData(value) ?? string.Empty;
                        // A top-level list has an empty keyName, so its plain elements get the
                        // bare key "[]".
                        result.Add(new KeyValuePair<string, string>(keyName + "[]", valueString));
                    }
                }
            }
        }

        /// <summary>
        /// Booleans go through JSON to give lowercase true or false instead of True or False. Other
        /// values use ToString, so numbers follow the current culture.
        /// </summary>
        private string GetStringFromSimpleData(object data)
        {
            if (data == null)
            {
                return null;
            }
            if (data is string stringData)
            {
                return stringData;
            }
            if (data is bool boolData)
            {
                return JsonConvert.SerializeObject(boolData);
            }
            return data.ToString();
        }

        private async Task<string> GetQueryStringAsync(IServerCommandExecuteContext dataContext)
        {
            // A null return leaves the URL unchanged in GetTargetUrlAsync, as does an empty
            // string.
            if (UseJsonAsBody)
            {
                return null;
            }
            // A Simple value is used whole as the query string, without encoding. For example, the
            // text a=1&b=2 gives ?a=1&b=2.
            if (PostData.DataItemType == DataItemType.Simple)
            {
                var value = await EvaluateItemDataAsync(dataContext, PostData);
                return GetStringFromSimpleData(value);
            }
            else if (PostData.DataItemType == DataItemType.Object || PostData.DataItemType == DataItemType.Array)
            {
                var objectData = PostData.Data as IContainsDataItems;
                // Configured children are checked before any evaluation, so an Object or Array
                // with no children skips formula evaluation and returns an empty string.
                if (objectData?.Data == null || !objectData.Data.Any())
                {
                    return string.Empty;
                }
                var jsonData = await EvaluateItemDataAsync(dataContext, PostData);
                // Stringified JSON text, or null, becomes the entire query as it is.
                if (jsonData == null || objectData.IsStringify)
                {
                    return GetStringFromSimpleData(jsonData);
                }
                var queryString = HttpUtility.ParseQueryString("");
                var datas = new List<KeyValuePair<string, string>>();
                // The flattened pairs are added in the order the data tree lists them.
                ConvertJsonDataToFormData(jsonData, "", datas);
                foreach (var data in datas)
                {
                    queryString.Add(data.Key, data.Value);
                }

                // 用QueryString 类型的ToString 会自动进行转译url编码，所以不用担心参数上转码问题
                return queryString.ToString();
            }


            return null;
        }

        /// <summary>
        /// Evaluates recursively: ObjectData becomes a Dictionary keyed by each child's Name,
        /// ArrayData becomes a List, and any other item is evaluated as a formula. IsStringify at
        /// any level turns that subtree into a JSON string, so its parent receives a string. Two
        /// children with the same Name make Dictionary.Add throw.
        /// </summary>
        private async Task<object> EvaluateItemDataAsync(IServerCommandExecuteContext dataContext, DataItem dataItem)
        {
            var data = dataItem.Data;
            var objectData = data as ObjectData;
            if (objectData != null)
            {
                var formData = new Dictionary<string, object>();
                if (objectData.Data != null)
                {
                    foreach (var item in objectData.Data)
                    {
                        formData.Add(item.Name, await EvaluateItemDataAsync(dataContext, item));
                    }
                }

                if (objectData.IsStringify)
                {
                    // The string is produced with Newtonsoft, from the already evaluated
                    // dictionary.
                    return JsonConvert.SerializeObject(formData); // 对json进行字符串化会导致多了很多 "\"等符号
                }

                return formData;
            }

            data = dataItem.Data;
            var arrayData = data as ArrayData;
            if (arrayData != null)
            {
                var listData = await GetArrayDataListAsync(dataContext, arrayData);

                // A stringified array is serialized from the evaluated list, in the order
                // GetArrayDataListAsync built it.
                if (arrayData.IsStringify)
                {
                    return JsonConvert.SerializeObject(listData);
                }

                return listData;
            }

            // This covers Simple values and any other item type: the stored data is evaluated as a
            // formula or constant.
            return await dataContext.EvaluateFormulaAsync(dataItem.Data); // 基础数据
        }

        /// <summary>
        /// In All mode every configured child is evaluated once. In Count mode the Count formula
        /// sets the length, and positions past the configured children reuse the first child. For
        /// example, 2 children with Count 4 give children 0, 1, 0, 0, while Count 0 or a negative
        /// number gives an empty list. Any other CountMode leaves the list empty.
        /// </summary>
        private async Task<List<object>> GetArrayDataListAsync(IServerCommandExecuteContext dataContext, ArrayData arrayData)
        {
            var listData = new List<object>();
            if (arrayData.Data != null)
            {
                if (arrayData.CountMode == ArrayCountMode.All)
                {
                    foreach (var d in arrayData.Data)
                    {
                        listData.Add(await EvaluateItemDataAsync(dataContext, d));
                    }
                }
                else if (arrayData.CountMode == ArrayCountMode.Count)
                {
                    var arrList = arrayData.Data.ToList();
                    int count;
                    // Count is evaluated as a formula; a result that is not an integer fails the
                    // parse and yields an empty list.
                    if (int.TryParse((await dataContext.EvaluateFormulaAsync(arrayData.Count))?.ToString(), out count))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            if (i < arrList.Count)
                            {
                                // Each position is evaluated separately, so a repeated first child
                                // runs its formulas again for every copy.
                                listData.Add(await EvaluateItemDataAsync(dataContext, arrList[i]));
                            }
                            else
                            {
                                listData.Add(await EvaluateItemDataAsync(dataContext, arrList[0]));
                            }
                        }
                    }
                }
            }

            return listData;
        }

        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            // Declares NewParameter as a normal parameter across all command scopes, so later
            // commands can refer to the stored response.
            yield return new GenerateNormalParam
            {
                ParamName = NewParameter,
                ParamScope = CommandScope.All
            };
        }

        /// <summary>
        /// The diff shows which body source is chosen, as the localized label of the JSON or
        /// default radio choice.
        /// </summary>
        public DiffUpdateInfo GetDiffUpdateInfo()
        {
            var result = new DiffUpdateInfo
            {
                Properties = new List<DiffUpdatePropertyInfo>()
            };
            var radioName = UseJsonAsBody
                ? Resources.Radio_JSON
                : Resources.Radio_Default;
            // Append returns a new sequence rather than changing the list, so the result is
            // assigned back to Properties.
            result.Properties = result.Properties.Append(new DiffAddPropertyInfo()
            {
                PropertyName = Resources.BodyType_Diff,
                PropertyValue = radioName
            });
            return result;
        }
    }
}
