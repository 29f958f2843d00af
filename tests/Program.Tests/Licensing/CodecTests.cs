using Xunit;

namespace Program.Tests.Licensing;

public class CodecTests
{
    [Theory]
    [InlineData("Base32")]
    [InlineData("Base16")]
    [InlineData("Ascii85")]
    public void EncodeThenDecodeGivesTheBytesBack(string name)
    {
        BaseCodec codec = name switch
        {
            "Base32" => new Base32Codec(),
            "Base16" => new Base16Codec(),
            _ => new Ascii85Codec(),
        };
        // A fixed seed gives the same bytes on every run, so a failure can be repeated.
        var random = new Random(7);
        // 0 to 40 covers empty input and every partial final group.
        for (int length = 0; length <= 40; length++)
        {
            byte[] data = new byte[length];
            random.NextBytes(data);

            Assert.Equal(data, codec.Decode(codec.Encode(data)));
        }
    }
}
