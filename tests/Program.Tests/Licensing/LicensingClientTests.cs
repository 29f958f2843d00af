using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using Google.Protobuf;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Xunit;

namespace Program.Tests.Licensing;

public class LicensingClientTests
{
    [Fact]
    public async Task ActivationReachesTheSetServerAndItsMadeUpLicenceIsRefused()
    {
        // A made-up licence server on loopback: gRPC over HTTP/2, answering every call with a
        // licence key of its own making.
        var calls = new ConcurrentQueue<(string Path, byte[] Message)>();
        var builder = WebApplication.CreateSlimBuilder();
        // Port 0 lets the OS pick. HTTP/2 only, since gRPC needs it.
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, o => o.Protocols = HttpProtocols.Http2));
        await using var server = builder.Build();
        server.Run(async context =>
        {
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            // A gRPC message starts with a 1-byte compressed flag and a 4-byte length; [5..]
            // strips that prefix.
            calls.Enqueue((context.Request.Path, body.ToArray()[5..]));
            var answer = new ActivateResponse
            {
                License = new Babel.Licensing.Service.License { LicenseKey = ByteString.CopyFromUtf8("made-up licence") }
            }.ToByteArray();
            // The same framing for the answer: flag 0 (not compressed), a big-endian length at
            // bytes 1 to 4, then the message.
            var frame = new byte[5 + answer.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(1), answer.Length);
            answer.CopyTo(frame, 5);
            context.Response.ContentType = "application/grpc";
            await context.Response.Body.WriteAsync(frame);
            // Status 0 means the call itself succeeded, so the refusal must come from checking the
            // key.
            context.Response.AppendTrailer("grpc-status", "0");
        });
        await server.StartAsync();

        using var client = new LicensingClient(new ClientSettings { Address = server.Urls.Single() });
        // The key is made up, so checking it fails and SubmitAsync throws.
        await Assert.ThrowsAnyAsync<LicenseException>(() => client.SubmitAsync("user-key"));

        Assert.True(calls.TryDequeue(out var activation));
        // Activation goes to the method whose path ends in "/FourthCall".
        Assert.EndsWith("/FourthCall", activation.Path);
        var request = ActivateRequest.Parser.ParseFrom(activation.Message);
        // The display name sent is the machine name.
        Assert.Equal(("user-key", Environment.MachineName), (request.UserKey, request.DisplayName));
    }
}
