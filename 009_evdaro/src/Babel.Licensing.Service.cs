#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

/// <summary>
/// Static and internal, so the descriptor is a single shared value visible only inside this
/// assembly, with no instance state to manage.
/// </summary>
internal static class LicensingReflection {

    #region Descriptor
    /// <summary>
    /// Entry point for reflection over these messages, such as their field lists and JSON or text
    /// formatting, and for generated message classes that point back to their descriptor.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
        // Returns whatever the static constructor stored. If that constructor threw, every access
        // here throws TypeInitializationException instead of returning null.
        get { return descriptor; }
    }
    /// <summary>
    /// Assigned exactly once, at the end of the static constructor, and never written again, so all
    /// readers share the same instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs before the first use of the class. Any failure while parsing or binding makes the whole
    /// type unusable for the rest of the process, not just one call.
    /// </summary>
    static LicensingReflection() {
        // The fragments are concatenated before decoding because base64 padding and 4-character
        // grouping only line up across the full text. Hand-editing one fragment would corrupt the
        // decoded bytes, so the payload should be regenerated from its schema rather than patched.
        // A malformed string throws FormatException here, which surfaces as a
        // TypeInitializationException on first access.
        byte[] descriptorData = global::System.Convert.FromBase64String(
            string.Concat(
              "CiNCYWJlbC9MaWNlbnNpbmcvU2VydmljZS5wcm90bxIQQmFiZWwuTGljZW5z",
              "aW5nGh5nb29nbGUvcHJvdG9idWYvZHVyYXRpb24ucHJvdG8aH2dvb2dsZS9w",
              "cm90b2J1Zi90aW1lc3RhbXAucHJvdG8aHmdvb2dsZS9wcm90b2J1Zi93cmFw",
              "cGVycy5wcm90byL+AQoHTGljZW5zZRIQCgRvd25lchgBIAEoCUgAEhUKCXN0",
              "YXRpb25faWQYAiABKAlIABIbCgpwcm9kdWN0X2lkGAMgASgJQgKYARISCgVr",
              "ZXlfaWQYBCABKAlCAhgBEioKFWlzc3VlZF9vbl90aW1lc3RhbXAYBSABKAsy",
              "Gi5nb29nbGUucHJvdG9idWYuVGltZXN0YW1wSAESLAoVZXhwb3J0X2Zvcl92",
              "ZXJzaW9uX2lkGAYgASgJQgL4AQFIARITCgZzaWduYXQYByABKAlIAUIHCgV1",
              "bmlxdWVCBwoFb3duZXIifwoMU3RhdGlvblNjb3BlEg8KB21ham9yX2lkGAEg",
              "ASgHEg8KB21hbm9yX2lkGAIgASgHEhMKC2luc3RhbGxfaWRzGAMgAygJEhgK",
              "EGluc3RhbGxfcmVzdHJpY3RlZBgEIAEoCBIaChJpbnN0YWxsX25vdF9yZXN0",
              "cmljdGVkGAUgASgIIm0KDU1ham9yVmVyc2lvbklkEhIKBG1ham9yGAEgASgN",
              "QgT4AQEIARIbCg1pbmNsdWRlX3Jhbmdlcxgy6AcSHQoQZXhjbHVkZV9yYW5n",
              "ZXMYPcCCbRILCgZleHBpcnkYZCCgjQYSCgoDdmVyGGQqXwoLTGljZW5zZUZy",
              "b20SGgoWTGljZW5zZUZyb21Ob25FeGlzdGFudBAAEhEKDUxpY2Vuc2VGcm9t",
              "SWVlbBABEhkKFUxpY2Vuc2VGcm9tUHJvZHVjdEtleRACEgoKBlJlbGVhc+IC",
              "oPAEKnoKCExpY2Vuc2VUbxIWChJMaWNlbnNlVG9Ob25FeGlzdGFudBAAEikK",
              "HkxpY2Vuc2VDb25maXJtQWN0aXZhdGlvbkFsd2F5cxABEikKHkxpY2Vuc2VD",
              "b25maXJtQWN0aXZhdGlvbk9uY2UQAhIKCgZSZWxlYXPiAqDwBKICxj0Kuxkx",
              "TGljZW5zaW5nU2VydmljZQJ9Chdhc2tMaWNlbnNlQ29uZmlybWF0aW9uEhsu",
              "Z29vZ2xlLnByb3RvYnVmLkVtcHR5GhsuZ29vZ2xlLnByb3RvYnVmLkVtcHR5",
              "KgHiUioGbGljZW5zZSISYXNrTGljZW5zZUNvbmZpcm1hdGlvbgpjChNhc2tB",
              "Y3RpdmF0aW9uQ29kZRIbLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRocLmdvb2ds",
              "ZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZSoB4kBkChNhc2tBY3RpdmF0aW9uQ29k",
              "ZQopoDwBujw2eyJsaWNlbnNlIjoiVEhFIExJQ0VOU0UifRIgaHR0cDovL2Rl",
              "di5iYWJlbHNvZnR3YXJlLmNvbS9BUEkKlwEKEWdldFVzYWdlSW5mb3JtYXRp",
              "b24SOy5CYWJlbC5MaWNlbnNpbmcuU2VydmljZS5NYWpvclZlcnNpb25JZCtM",
              "aWNlbnNlDezcskh73aLIskh5QHvCpUIne3VzYWdlcy5NYXhVc2FnZXN9e3Vz",
              "YWdlcy5Db3VudFN0YXRpb25zfS97dXNhZ2VzLkNvdW50UHJvamVjdHN9KgHi",
              "QBoRZ2V0VXNhZ2VJbmZvcm1hdGlvbgpeChJnZXRJbnN0YWxsYXRpb25JbWFn",
              "ZRJHLmdvb2dsZS5wcm90b2J1Zi5JbnQzMlZhbHVlGjsuQmFiZWwuTGljZW5z",
              "aW5nLlNlcnZpY2UuTWFqb3JWZXJzaW9uSWQpU3RhdGlvbkludGwqB+JAJhJn",
              "ZXRJbnN0YWxsYXRpb25JbWFnZQpaChNnZXRJbnN0YWxsZXJEZXRhaWxzEi4u",
              "Z29vZ2xlLnByb3RvYnVmLlN0cmluZ1ZhbHVlGh4uZ29vZ2xlLnByb3RvYnVm",
              "LkJvb2xWYWx1ZSoB4kASE2dldEluc3RhbGxlckRldGFpbHMKXgoSZ2V0TGlj",
              "ZW5zZUluRm9ybWF0GjsuQmFiZWwuTGljZW5zaW5nLlNlcnZpY2UuTWFqb3JW",
              "ZXJzaW9uSWQrTGljZW5zZS5DZXJ0aWZpY2F0ZSoB4kAaEmdldExpY2Vuc2VJ",
              "bkZvcm1hdAorCg1vblNsb3RMaWNlbnNlEg4uZ29vZ2xlLnByb3RvYnVmGgsu",
              "bGljZW5zZS5wcm90bypiCg9Ccm9rZXJMaWNlbnNpbmcSSQoJc2NvcGUuZW1h",
              "aWwSKS5nb29nbGUucHJvdG9idWYuRW1haWxUZXh0Rm9ybWF0VaABAVgGKJN8",
              "WAgomf1YCVgGJJMggLowIAJCDwoNT0ZGSUNFQl9MSUNFTlNFCmkKE0JhYmVs",
              "LkxpY2Vuc2luZy5TZWFSBmxpY2Vuc2UiEigMMg4yAiB8OgAgAyFcMSwgMjAx",
              "NCwgMiwgNCwgMTEsIAg6jREJCiYIAeJCBgoEbnVsbAkKJAgC4kIICgZzdHJp",
              "bmcJCh4IA+JCEgoQSTY0LjQxLjU3LjI3LjIzMriS22wKmhMKNEJhYmVsLkxp",
              "Y2Vuc2luZy5TZXJ2aWNlL0xpY2VuY2UvU2VydmljZS5wcm90bxAKMoMCMiA8",
              "JTQyIDEwLjQuNC4xMTEgNDY8JTUzMwYsOSEkwwIkKCwhYGsyCiQIFhCy5IMC",
              "ELDHgwIQtOSDAhC918MCELbfwwIQut7DAhC76cMCELzqwwIQved/Mgw5ATI4",
              "NDMyMDAwloOGCwOw7WcPAggCenIKcAgUCAoYfCAMIAA6AHIWU1IAc4BQEk4A",
              "bbRnbW5SACAEIaQBLCAxRTcQjqUB6IMC9YMC9IMC84MC8oMC8YMC8IMC7oMC",
              "7YMC7IMC64MC+IMC84MCBJSmZwptCgxCYWJlbC5PcmcucXhkEl4IBvIFASABKAO6",
              "uQIA+u9EBgYUktCWMAoqBwQICQgaiLczEgYDAwMDAxOEzxYM8g8A8ga6alQQ9edM",
              "EGGwTDNScHNSACAEAQEiRUyIjQEsIL7ArrUBgUAGUAFgIIQHwIQHQoCm+QcS+gEI",
              "IhD8AyIg+gIgBSIECAAQHyIMCAEQASIBLyoBLyoBLzIBLzoBLxoBLzIgCAISHApf",
              "ZXhwb3J0X2Zvcl92ZXJzaW9uX2lkKgEvKgEvMgEvOgEvGgEvMiA3hRLrjbYLx8pk",
              "mwu89JsLDkvgJw6r0xMNNXsNbd6yDWTo6w0RHSINa68BDUk3DdRmDeGtDf2GDfnC",
              "AQ2fVCAH/Of7DV5qDfCjARKAAZEBEiCQNqOuAQvNVBIIBQYHFzvBWBIgFagOs8kP",
              "zsIBA3HxBS2NMx5ScHNSACAFAQFCGSIPIKggKAVkMggHBANPbmx5KAoyCRQKCQRO",
              "b25lKAsyCgQ8CBgBEg8KB29ub19pZBgCIAEoBzoA"));
        descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
            new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.DurationReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.WrappersReflection.Descriptor, global::ContainerReflection.Descriptor, },
            new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
                new pbr::GeneratedClrTypeInfo(typeof(global::Babel.Licensing.Service.License), global::Babel.Licensing.Service.License.Parser, new[]{ "Owner", "StationId", "ProductId", "KeyId", "IssuedOnTimestamp" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::DeviceRegistration), global::DeviceRegistration.Parser, new[]{ "MajorId", "ManorId", "InstallIds", "InstallRestricted" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseActivation), global::LicenseActivation.Parser, new[]{ "Major", "IncludeRanges", "ExcludeRanges", "Expiry", "Ver", "Field1", "Field2" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::ActivationRequest4), global::ActivationRequest4.Parser, new[]{ "IncludeRanges", "ManorId", "InstallIds", "InstallRestricted" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseRecord3), global::LicenseRecord3.Parser, new[]{ "Owner", "Ver", "Field1" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseRequest), global::LicenseRequest.Parser, new[]{ "IncludeRanges", "ManorId", "InstallIds", "InstallRestricted" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseStatus4), global::LicenseStatus4.Parser, new[]{ "Field3", "Ver", "Field1", "ExcludeRanges", "Expiry" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::ActivateRequest), global::ActivateRequest.Parser, new[]{ "MajorId", "ManorId", "InstallIds", "InstallRestricted" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::ActivateResponse), global::ActivateResponse.Parser, new[]{ "Field4", "IncludeRanges", "ExcludeRanges", "Ver", "Field1", "Field2" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::DeactivateRequest), global::DeactivateRequest.Parser, new[]{ "MajorId", "ManorId", "InstallIds", "InstallRestricted" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::DeactivateResponse), global::DeactivateResponse.Parser, new[]{ "Owner", "Ver", "Field1" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseQuota), global::LicenseQuota.Parser, new[]{ "MajorId", "ManorId", "InstallIds", "InstallRestricted" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseAudit), global::LicenseAudit.Parser, new[]{ "Field4", "IncludeRanges", "ExcludeRanges", "Ver", "Field1", "Field2" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::DeviceCredentials), global::DeviceCredentials.Parser, new[]{ "MajorId", "ManorId", "InstallIds", "InstallRestricted" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::License5), global::License5.Parser, new[]{ "Field5", "Owner", "Field1", "Ver", "StationId", "Field6", "Field7", "ProductId", "KeyId" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseRecord4), global::LicenseRecord4.Parser, new[]{ "Field8", "Owner", "Field6", "InstallIds", "Field9", "InstallRestricted", "ManorId", "Field7", "ProductId", "Field10" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseKey), global::LicenseKey.Parser, new[]{ "Owner", "MajorId" }, null, null, null, null),
                new pbr::GeneratedClrTypeInfo(typeof(global::LicenseResponse5), global::LicenseResponse5.Parser, new[]{ "Field4", "Field11", "Owner", "StationId", "Field6", "Field7", "ProductId", "KeyId" }, null, null, null, null)
            }));
    }
    #endregion

}

#endregion Designer generated code
