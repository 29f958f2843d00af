using pbr = global::Google.Protobuf.Reflection;

/// <summary>
/// The descriptor of the container proto file that the licensing messages import: the token
/// service's messages (TextPairMessage, TokenResponse), built from their field lists.
/// </summary>
internal static class ContainerReflection
{
    /// <summary>
    /// Built once, on the first use of the class. DurationReflection.Descriptor has to be ready by
    /// then because Build passes it in as a dependency.
    /// </summary>
    private static readonly pbr::FileDescriptor descriptor = Build();

    public static pbr::FileDescriptor Descriptor => descriptor;

    private static pbr::FileDescriptor Build()
    {
        var file = new pbr::FileDescriptorProto { Name = "Babel/Licensing/Container.proto", Package = "Babel.Licensing", Syntax = "proto3" };
        // This name must match the file whose descriptor goes into the dependencies array below;
        // otherwise FromGeneratedCode cannot resolve ".google.protobuf.Duration".
        file.Dependency.Add("google/protobuf/duration.proto");
        var pair = new pbr::DescriptorProto { Name = "TextPairMessage" };
        pair.Field.Add(Field("name", 1, pbr::FieldDescriptorProto.Types.Type.String, "name"));
        pair.Field.Add(Field("value", 2, pbr::FieldDescriptorProto.Types.Type.String, "value"));
        var token = new pbr::DescriptorProto { Name = "TokenResponse" };
        token.Field.Add(Field("access_token", 1, pbr::FieldDescriptorProto.Types.Type.String, "accessToken"));
        var expires = Field("expires_in", 2, pbr::FieldDescriptorProto.Types.Type.Message, "expiresIn");
        expires.TypeName = ".google.protobuf.Duration";
        token.Field.Add(expires);
        file.MessageType.Add(pair);
        file.MessageType.Add(token);
        // The nested type infos must follow MessageType order (pair, then token), and each
        // property-name list must follow its field order.
        return pbr::FileDescriptor.FromGeneratedCode(
            global::Google.Protobuf.MessageExtensions.ToByteArray(file),
            new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.DurationReflection.Descriptor },
            new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[]
            {
                new pbr::GeneratedClrTypeInfo(typeof(global::TextPairMessage), global::TextPairMessage.Parser, new[] { "Name", "Value" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::TokenResponse), global::TokenResponse.Parser, new[] { "AccessToken", "ExpiresIn" }, null, null, null, null)
            }));
    }

    /// <summary>
    /// Every field is a singular proto3 field: label Optional, numbered as given.
    /// </summary>
    private static pbr::FieldDescriptorProto Field(string name, int number, pbr::FieldDescriptorProto.Types.Type type, string jsonName) =>
        new pbr::FieldDescriptorProto { Name = name, Number = number, Type = type, Label = pbr::FieldDescriptorProto.Types.Label.Optional, JsonName = jsonName };
}
