/*
 * Checks three helpers from the common library: XML serialization into a fixed-size byte buffer,
 * reading appSettings, and splitting a string into tokens.
 */
using System.Linq;
using System.Text;
using SOLNOTO.COMMONLIB;
using Xunit;

namespace SOLNOTO.Tests
{
    /// <summary>
    /// The common helpers.
    /// </summary>
    public class CommonFunctionsTests
    {
        [Fact]
        public void Serialize_GivesTheXmlInA2000ByteBuffer()
        {
            byte[] buffer = CommonFunctions.Serialize(new ParamWrapper("CategoryName", "Beverages"));

            Assert.Equal(2000, buffer.Length);
            Assert.Contains("<ParamName>CategoryName</ParamName>", Encoding.UTF8.GetString(buffer));
        }

        [Fact]
        public void GetConfig_ReadsAppSettings()
        {
            // The test config must hold Greeting set to hello; a key it lacks gives null.
            Assert.Equal("hello", CommonFunctions.GetConfig("Greeting"));
            Assert.Null(CommonFunctions.GetConfig("Missing"));
        }

        [Fact]
        public void Tokens_GivesEachTokenInOrder()
        {
            // Any listed delimiter splits, and two in a row yield an empty token rather than being
            // merged.
            Assert.Equal(new[] { "a", "b", "", "c" }, new Tokens("a,b;;c", new[] { ',', ';' }).Cast<string>());
        }
    }
}
