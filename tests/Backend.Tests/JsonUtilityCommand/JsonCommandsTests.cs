/*
 * Exercises the JSON utility commands on a server execute context. The tests serialize a parameter
 * named by a formula into a JSON string, parse a string into tokens stored in a parameter, and
 * check the parameter shapes a sample JSON produces for the designer.
 */
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using JsonUtilityCommand;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Backend.Tests
{
    public class JsonCommandsTests
    {
        [Fact]
        public async Task SerializeWritesTheEvaluatedValueAsJson()
        {
            var context = new ServerCommandExecuteContext();
            // The formula "=Order" in SourceObject is evaluated against this parameter, and the
            // result comes back as compact JSON with no whitespace.
            context.Parameters["Order"] = new JObject { ["Id"] = 7 };
            await new JsonSerializeCommand { SourceObject = "=Order", ToParameter = "Out" }.ExecuteAsync(context);
            Assert.Equal("{\"Id\":7}", context.Parameters["Out"]);
        }

        [Fact]
        public async Task DeserializeStoresTokensAndSkipsWithoutTarget()
        {
            var context = new ServerCommandExecuteContext();
            await new JsonDeserializeCommand { JsonString = "[{\"a\":1}]", ToParameter = "Out" }.ExecuteAsync(context);
            Assert.Equal(1, ((JArray)context.Parameters["Out"])[0]["a"].Value<int>());

            // With an empty target nothing is stored, so the context still holds only the one
            // parameter from the first call.
            await new JsonDeserializeCommand { JsonString = "not json", ToParameter = "" }.ExecuteAsync(context);
            Assert.Single(context.Parameters);

            // A null JsonString still writes to the target, replacing the earlier array with null.
            await new JsonDeserializeCommand { JsonString = null, ToParameter = "Out" }.ExecuteAsync(context);
            Assert.Null(context.Parameters["Out"]);
        }

        [Theory]
        [InlineData(null, typeof(GenerateNormalParam), "")]
        [InlineData("42", typeof(GenerateNormalParam), "")]
        [InlineData("{\"a\":{\"b\":1},\"c\":2}", typeof(GenerateObjectParam), "a,a.b,c")]
        [InlineData("[{\"id\":1,\"tags\":[{\"n\":1}]}]", typeof(GenerateListParam), "id,tags,tags.n")]
        public void GenerateParamsFollowTheSampleShape(string sample, System.Type kind, string properties)
        {
            var param = new JsonDeserializeCommand { SampleJson = sample, ToParameter = "P" }.GetGenerateParams().Single();
            Assert.IsType(kind, param);
            Assert.Equal("P", param.ParamName);
            // A missing or scalar sample gives a plain parameter. An object lists its nested paths
            // in dot form, and an array lists the properties of its items, so both "tags" and
            // "tags.n" appear.
            var names = (param as GenerateObjectParam)?.SubProperties ?? (param as GenerateListParam)?.ItemProperties;
            Assert.Equal(properties, names == null ? "" : string.Join(",", names));
        }
    }
}
