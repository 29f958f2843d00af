/*
 * Checks a key through MachineKey.IsValid and turns any exception thrown there into a false
 * result, so callers get false instead of an exception.
 */
using System;

internal sealed class LicenseValidator2
{
    private ISystemInfo systemInfo;

    public LicenseValidator2(ISystemInfo systemInfo) {
        if (systemInfo==null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(82368),58037));

        this.systemInfo=systemInfo;
    }

    public bool TryValidate(string key) {
        try {
            return MachineKey.IsValid(key);
        }
        catch (Exception) {}

        return false;
    }
}
