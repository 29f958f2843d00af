using pbr = global::Google.Protobuf.Reflection;

/// <summary>
/// The descriptor of the container proto file that the licensing messages import. It declares no
/// message of its own here, so it is built from its name alone.
/// </summary>
internal static class ContainerReflection
{
    private static readonly pbr::FileDescriptor descriptor = pbr::FileDescriptor.FromGeneratedCode(
        global::Google.Protobuf.MessageExtensions.ToByteArray(new pbr::FileDescriptorProto { Name = "Babel/Licensing/Container.proto", Package = "Babel.Licensing", Syntax = "proto3" }),
        new pbr::FileDescriptor[0],
        new pbr::GeneratedClrTypeInfo(null, null, null));

    public static pbr::FileDescriptor Descriptor => descriptor;
}
