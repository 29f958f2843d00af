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

    extension(ActivateRequest request)
    {
        // Both names read and write DisplayName, so setting one changes the other.
        public string DeviceName { get => request.DisplayName; set => request.DisplayName = value; }
        public string nit { get => request.DisplayName; set => request.DisplayName = value; }
    }

    extension(LicenseQuota quota)
    {
        // Both names read and write SecondaryKey, so setting one changes the other.
        public string DeviceName { get => quota.SecondaryKey; set => quota.SecondaryKey = value; }
        public string njj { get => quota.SecondaryKey; set => quota.SecondaryKey = value; }
    }

    extension(ActivateResponse response)
    {
        public Google.Protobuf.WellKnownTypes.Timestamp nix => response.ExpiresAt;
    }
}
