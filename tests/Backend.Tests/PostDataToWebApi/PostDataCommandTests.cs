/*
 * Tests PostDataCommand against an in-process web server on a free loopback port. The server
 * answers /app/missing with a 404 and every other path with a JSON echo of the request's method,
 * path, query, content type, Authorization header and body. InitializeAsync starts the server
 * before each test and points AppBaseUrl at its /app/ path, so relative WebUrl values resolve
 * under /app/; DisposeAsync stops it. Send runs a command, requires error code 0 and returns the
 * echo stored in the Reply parameter, or throws with whatever was stored there instead.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using PostDataToWebApi;
using Xunit;

namespace Backend.Tests
{
    // PostDataCommand against a small echo server on 127.0.0.1 that answers what it received.
    public class PostDataCommandTests : IAsyncLifetime
    {
        WebApplication _server;
        readonly ServerCommandExecuteContext _context = new ServerCommandExecuteContext();

        public async Task InitializeAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            // Port 0 lets the system pick a free port; the bound address is read from Urls after
            // the start.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            _server = builder.Build();
            // This literal route takes precedence over the catch-all and gives a 404 with a known
            // body.
            _server.Map("/app/missing", () => Results.Text("not here", statusCode: 404));
            _server.Map("/{**path}", async (HttpContext http) => await http.Response.WriteAsJsonAsync(new
            {
                method = http.Request.Method,
                path = http.Request.Path.Value,
                query = http.Request.QueryString.Value,
                type = http.Request.ContentType,
                auth = http.Request.Headers.Authorization.ToString(),
                body = await new StreamReader(http.Request.Body).ReadToEndAsync(),
            }));
            await _server.StartAsync();
            // Urls.First() carries the chosen port, so relative URLs reach this server.
            _context.AppBaseUrl = _server.Urls.First() + "/app/";
        }

        public async Task DisposeAsync() => await _server.DisposeAsync();

        static DataItem Items(params (string Name, object Value)[] items)
        {
            // Builds an object item with one simple child per name and value; a value starting
            // with = is evaluated as a formula by the command.
            var root = new DataItem(null, DataItemType.Object);
            ((ObjectData)root.Data).Data.AddRange(items.Select(i => new DataItem(i.Name, DataItemType.Simple) { Data = i.Value }));
            return root;
        }

        async Task<JObject> Send(PostDataCommand command)
        {
            command.NewParameter = "Reply";
            var result = await command.ExecuteAsync(_context);
            Assert.Equal(0, result.ErrCode);
            // A reply that is not a JObject, such as error text, is thrown as the message so the
            // failing test shows it.
            return _context.Parameters["Reply"] as JObject ?? throw new System.Exception(_context.Parameters["Reply"]?.ToString());
        }

        [Fact]
        public async Task GetAndDeletePutTheDataInTheQuery()
        {
            _context.Parameters["Who"] = "Ann B";
            // For GET the data forms the query and the old=1 in WebUrl is not kept; =Who resolves
            // to Ann B, whose space encodes as +.
            var reply = await Send(new PostDataCommand { Method = HttpMethod.GET, WebUrl = "echo?old=1", PostData = Items(("name", "=Who"), ("n", 2)) });
            Assert.Equal(("GET", "/app/echo", "?name=Ann+B&n=2"), ((string)reply["method"], (string)reply["path"], (string)reply["query"]));
            // DELETE also puts the data in the query, here id=7.
            reply = await Send(new PostDataCommand { Method = HttpMethod.DELETE, WebUrl = _context.AppBaseUrl + "item", PostData = Items(("id", 7)) });
            Assert.Equal(("DELETE", "?id=7"), ((string)reply["method"], (string)reply["query"]));
        }

        [Fact]
        public async Task PostSendsTheJsonBodyAsItIs()
        {
            _context.Parameters["Id"] = 42;
            var reply = await Send(new PostDataCommand
            {
                WebUrl = "echo",
                UseJsonAsBody = true,
                JsonString = "{\"id\": {=Id}}",
                Header = new List<RequestHeaderSaveAndLoad> { new RequestHeaderSaveAndLoad { Type = "Authorization", Value = "Bearer t" } },
            });
            // {=Id} inside the JSON text is replaced by the value 42 while the rest of the text is
            // sent unchanged.
            Assert.Equal("{\"id\": 42}", (string)reply["body"]);
            // StartsWith leaves room for a charset after the media type.
            Assert.StartsWith("application/json", (string)reply["type"]);
            Assert.Equal("Bearer t", (string)reply["auth"]);
        }

        // The host evaluates formulas asynchronously, so two runs of the command interleave.
        class YieldingContext : ServerCommandExecuteContext
        {
            public override async Task<object> EvaluateFormulaAsync(object formula)
            {
                // The delay yields during evaluation, so two runs of the command overlap.
                await Task.Delay(20);
                return await base.EvaluateFormulaAsync(formula);
            }
        }

        [Fact]
        public async Task ConcurrentRunsSendTheirOwnHeaders()
        {
            async Task<string> Auth(string token)
            {
                var context = new YieldingContext { AppBaseUrl = _context.AppBaseUrl };
                var header = new RequestHeaderSaveAndLoad { Type = "Authorization", Value = token };
                await new PostDataCommand { WebUrl = "echo", NewParameter = "Reply", Header = new List<RequestHeaderSaveAndLoad> { header } }.ExecuteAsync(context);
                return (string)((JObject)context.Parameters["Reply"])["auth"];
            }
            // Each run has its own context and header, and each reply must carry the token its own
            // run set despite the overlap.
            Assert.Equal(new[] { "Bearer a", "Bearer b" }, await Task.WhenAll(Auth("Bearer a"), Auth("Bearer b")));
        }

        [Fact]
        public async Task PostAndPutSendDataAsFormFields()
        {
            var data = Items(("a", "x y"), ("b", true));
            var inner = new DataItem("c", DataItemType.Object);
            ((ObjectData)inner.Data).Data.Add(new DataItem("d", DataItemType.Simple) { Data = 1 });
            ((ObjectData)data.Data).Data.Add(inner);
            // Without UseJsonAsBody the data is form-encoded; the nested d under c becomes c[d],
            // percent-encoded as c%5Bd%5D, and true is written in lower case.
            var reply = await Send(new PostDataCommand { Method = HttpMethod.POST, WebUrl = "form", PostData = data });
            Assert.StartsWith("application/x-www-form-urlencoded", (string)reply["type"]);
            Assert.Equal("a=x+y&b=true&c%5Bd%5D=1", (string)reply["body"]);
            // An array counted by a formula repeats its first item past the configured ones.
            _context.Parameters["N"] = 3;
            var array = new DataItem("e", DataItemType.Array);
            ((ArrayData)array.Data).CountMode = ArrayCountMode.Count;
            ((ArrayData)array.Data).Count = "=N";
            ((ArrayData)array.Data).Data.AddRange(new[] { new DataItem(null, DataItemType.Simple) { Data = "x" }, new DataItem(null, DataItemType.Simple) { Data = "y" } });
            var counted = Items();
            ((ObjectData)counted.Data).Data.Add(array);
            reply = await Send(new PostDataCommand { WebUrl = "form", PostData = counted });
            // Count mode with N = 3 and two configured items yields x, y and then x again, each
            // under e[].
            Assert.Equal("e%5B%5D=x&e%5B%5D=y&e%5B%5D=x", (string)reply["body"]);
            reply = await Send(new PostDataCommand { Method = HttpMethod.PUT, WebUrl = "form", PostData = Items(("a", 1)) });
            // PUT sends the data in a form body as POST does.
            Assert.Equal(("PUT", "a=1"), ((string)reply["method"], (string)reply["body"]));
            // A Content-Type header may carry a charset.
            var type = new RequestHeaderSaveAndLoad { Type = "Content-Type", Value = "text/plain; charset=utf-8" };
            reply = await Send(new PostDataCommand { WebUrl = "form", PostData = Items(("a", 1)), Header = new List<RequestHeaderSaveAndLoad> { type } });
            // The Content-Type header replaces the form type, charset included.
            Assert.Equal("text/plain; charset=utf-8", (string)reply["type"]);
        }

        [Fact]
        public async Task FailuresGiveTheStatusOrTheCommandsMessage()
        {
            var result = await new PostDataCommand { WebUrl = "/missing" }.ExecuteAsync(_context);
            // The leading slash still lands under /app/, so the server's 404 and its body become
            // the error code and message.
            Assert.Equal((404, "not here"), (result.ErrCode, result.Message));
            var empty = await new PostDataCommand { WebUrl = "" }.ExecuteAsync(_context);
            // An empty URL is refused before any request, with code 500 and the WebUrlCantEmpty
            // resource text.
            Assert.Equal((500, new PostDataCommand().GetPluginResource("WebUrlCantEmpty")), (empty.ErrCode, empty.Message));
        }

        [Fact]
        public void SearchAndDiffReportWhatIsSet()
        {
            var command = new PostDataCommand { WebUrl = "echo", NewParameter = "Reply", UseJsonAsBody = true, PostData = Items(("a", "=X")) };
            // The searchable values include the result parameter name and the formulas inside the
            // data items.
            var found = command.EnumSearchableProperty(new LocationIndicator()).ToList();
            Assert.Contains(found, f => f.Value == "Reply");
            Assert.Contains(found, f => f.Value == "=X");
            // With a JSON body chosen, the diff reports exactly one property, whose value is the
            // Radio_JSON resource text.
            Assert.Equal(command.GetPluginResource("Radio_JSON"), ((DiffAddPropertyInfo)command.GetDiffUpdateInfo().Properties.Single()).PropertyValue);
        }
    }
}
