// The names under which the licence clients read fields of the service messages.
internal static class ServiceMessageNames
{
    extension(LicenseActivation activation)
    {
        public Google.Protobuf.WellKnownTypes.Timestamp nhw => activation.ExpiresAt;
        public Google.Protobuf.WellKnownTypes.Duration nhx => activation.ValidFor;
        public int nhy => activation.MaxUsers;
        public int nhz => activation.MaxDevices;
    }

    extension(ActivateResponse response)
    {
        public Google.Protobuf.WellKnownTypes.Timestamp nix => response.ExpiresAt;
    }
}
