using System;
using System.IO;
using System.Linq;

/// <summary>
/// Tells whether this Linux machine is a virtual machine, from the product and vendor names of
/// its firmware (/sys/class/dmi/id).
/// </summary>
internal sealed class VirtualMachineDetector
{
    private static readonly string[] KnownNames = { "VMware", "VirtualBox", "KVM", "QEMU", "Virtual Machine", "Xen", "Bochs", "Parallels" };

    public VirtualMachineDetector()
    {
        // product_name is checked before sys_vendor and the first match ends the loop, so
        // MatchedName comes from product_name when both files match.
        foreach (string file in new[] { "/sys/class/dmi/id/product_name", "/sys/class/dmi/id/sys_vendor" })
        {
            // A missing or unreadable file counts as no match, and the next file is tried.
            try
            {
                string text = File.Exists(file) ? File.ReadAllText(file).Trim() : null;
                string match = text == null ? null : KnownNames.FirstOrDefault(n => text.Contains(n, StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    MatchedName = match;
                    return;
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }

    public bool IsVirtualMachine => MatchedName != null;

    public string MatchedName { get; }
}
