using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Versioning;

[SupportedOSPlatform("Linux")]
internal sealed class LinuxNetworkInfo : ILicenseLists
{
    IEnumerable<string> ILicenseLists.AllowedNames => DomainNames;

    IEnumerable<string> ILicenseLists.BlockedNames => HostAddresses;

    /// <summary>
    /// Holds at most one entry; any failure or an empty domain name yields an empty list instead of
    /// an exception.
    /// </summary>
    public IEnumerable<string> DomainNames
    {
        get
        {
            List<string> list = new List<string>();
            try
            {
                IPGlobalProperties iPGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                if (!string.IsNullOrEmpty(iPGlobalProperties.DomainName))
                {
                    list.Add(iPGlobalProperties.DomainName);
                }
            }
            catch (Exception)
            {
            }
            return list.AsReadOnly();
        }
    }

    /// <summary>
    /// Keeps only IPv4 addresses of this host; a lookup failure yields an empty list, so callers
    /// cannot tell that apart from having no addresses.
    /// </summary>
    public IEnumerable<string> HostAddresses
    {
        get
        {
            List<string> list = new List<string>();
            try
            {
                IPAddress[] addressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                foreach (IPAddress iPAddress in addressList)
                {
                    if (iPAddress.AddressFamily != AddressFamily.InterNetwork)
                    {
                        continue;
                    }
                    list.Add(iPAddress.ToString());
                }
            }
            catch (Exception)
            {
            }
            return list.AsReadOnly();
        }
    }
}
