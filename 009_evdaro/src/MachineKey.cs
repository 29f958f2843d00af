using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Identifies this machine from its hardware (machine name, processor, physical network
/// addresses) as a key of groups of five characters, for example "AB3DE-FG7HJ-...".
/// </summary>
internal sealed class MachineKey
{
    private const string Alphabet = "0123456789ABCDEFGHJKLMNPQRSTUVWX";

    private readonly string[] components;

    private MachineKey(IEnumerable<string> components)
    {
        this.components = components.ToArray();
    }

    public static MachineKey DetectFromHardware()
    {
        var parts = new List<string>
        {
            System.Environment.MachineName,
            System.Environment.ProcessorCount.ToString(),
            System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString()
        };
        parts.AddRange(NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.GetPhysicalAddress().ToString())
            .Where(a => a.Length > 0)
            .OrderBy(a => a, StringComparer.Ordinal));
        return new MachineKey(parts);
    }

    /// <summary>
    /// The hash of the components, written as the given number of groups of five characters.
    /// </summary>
    public string ToMachineKey(int groups)
    {
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("|", components)));
        var result = new StringBuilder();
        for (int i = 0; i < groups * 5; i++)
        {
            if (i > 0 && i % 5 == 0)
            {
                result.Append('-');
            }
            // Five bits per character, taken from the hash in order.
            int bit = i * 5;
            int value = ((hash[bit / 8] << 8 | hash[bit / 8 + 1]) >> (11 - bit % 8)) & 31;
            result.Append(Alphabet[value]);
        }
        return result.ToString();
    }

    /// <summary>
    /// True when the key has the form ToMachineKey writes: groups of five key characters.
    /// </summary>
    public static bool IsValid(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return false;
        }
        return key.Split('-').All(g => g.Length == 5 && g.All(c => Alphabet.IndexOf(c) >= 0));
    }
}
