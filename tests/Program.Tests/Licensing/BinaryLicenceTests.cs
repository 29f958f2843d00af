using Babel.Licensing;
using Xunit;

namespace Program.Tests.Licensing;

public class BinaryLicenceTests
{
    [Fact]
    public void ContainerTextReadsBackTheSameLicence()
    {
        var issued = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
        var license = new License2
        {
            Product2 = "SRV-1",
            Type = "Standard",
            IssueDate = issued,
            ExpiryDate2 = issued.AddYears(1),
            SeatCount = 3,
            Licensee = new Licensee { Name = "Someone", Email = "someone@example.org" },
        };
        license.Notes.Add("first note");
        license.Limits.Add(new NameValueNode("seats", "5") { Tag = "t" });
        license.Activations.Add(new KeyedNode("module") { Title = "Module", Payload = new byte[] { 1, 2, 3 } });
        license.Entries.Add(new ExpiryPolicy { MaxDays = 30, MaxCount = 4 });
        var container = new LicenseContainer();
        container.AddOrUpdate(license);

        var copy = new LicenseContainer();
        copy.Write(container.ToString());

        var read = (License2)Assert.Single(copy.ToLicenses());
        Assert.Equal("SRV-1", read.Product2);
        Assert.Equal("Standard", read.Type);
        Assert.Equal(issued, read.IssueDate.Value.ToUniversalTime());
        Assert.Equal(issued.AddYears(1), read.ExpiryDate2.Value.ToUniversalTime());
        Assert.Equal(3, read.SeatCount);
        Assert.Equal("Someone", read.Licensee.Name);
        Assert.Equal("someone@example.org", read.Licensee.Email);
        Assert.Equal(new[] { "first note" }, read.Notes);
        var limit = Assert.Single(read.Limits);
        Assert.Equal(("seats", "5", "t"), (limit.Name, limit.Value, limit.Tag));
        var module = Assert.Single(read.Activations);
        Assert.Equal(("module", "Module"), (module.Name, module.Title));
        Assert.Equal(new byte[] { 1, 2, 3 }, module.Payload);
        var policy = Assert.IsType<ExpiryPolicy>(Assert.Single(read.Entries));
        Assert.Equal(30, policy.MaxDays);
        Assert.Equal(4, policy.MaxCount);
    }

    [Fact]
    public void TextCipherDecryptsWhatItEncrypted()
    {
        var cipher = new TextCipher();
        byte[] key = CommonHelpers.ComputeChecksum("cache key");
        foreach (int length in new[] { 0, 1, 15, 16, 17, 100 })
        {
            byte[] data = Enumerable.Range(0, length).Select(i => (byte)i).ToArray();

            byte[] encrypted = cipher.EncryptBytes(data, key);

            Assert.NotEqual(data, encrypted);
            Assert.Equal(data, cipher.DecryptBytes(encrypted, key));
        }
    }

    [Fact]
    public async Task StreamsEncryptedWithATextKeyDecryptWithIt()
    {
        byte[] data = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();

        byte[] encrypted = await new MemoryStream(data).EncryptStreamToBytesAsyncWithTextKey("pass");

        Assert.Equal(new MemoryStream(data).EncryptStreamToBytesWithTextKey("pass"), encrypted);
        Assert.Equal(data, await new MemoryStream(encrypted).DecryptStreamToBytesAsyncWithTextKey("pass"));
    }
}
