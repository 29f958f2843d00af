/*
 * Builds a list of serial ports for selection. It reads Plug and Play devices through WMI, keeps
 * those with one fixed device class GUID, and takes each port name from that device's registry
 * key. Any port reported by SerialPort.GetPortNames that is not yet listed is then added with only
 * its name. It can also launch Device Manager.
 */
using System.Diagnostics;
using System.IO.Ports;
using System.Management;
using evdaro.Logging;
using Microsoft.Win32;

namespace evdaro.Communication.Serial;

public class SerialPortPortInformation
{
    public string? Port
    {
        get;
        set;
    }

    public string? Description
    {
        get;
        set;
    }

    public string? Manufacturer
    {
        get;
        set;
    }

    /// <summary>
    /// Joins both parts with a comma when both are set, returns whichever one is set otherwise, and
    /// returns an empty string when neither is set.
    /// </summary>
    public string? DescriptionAndManufacturer
    {
        get
        {
            if (!string.IsNullOrEmpty(Description) && !string.IsNullOrEmpty(Manufacturer))
            {
                return Description + ", " + Manufacturer;
            }

            if (!string.IsNullOrEmpty(Description))
            {
                return Description;
            }

            if (!string.IsNullOrEmpty(Manufacturer))
            {
                return Manufacturer;
            }

            return "";
        }
    }

    /// <summary>
    /// For example, port "COM3" with description "USB Serial Port" and no manufacturer gives "COM3
    /// (USB Serial Port)". When neither part is set the result is "COM3 ()".
    /// </summary>
    public string DisplayName
    {
        get
        {            
            return Port + " (" + DescriptionAndManufacturer + ")";
        }
    }

    public static List<SerialPortPortInformation> GetPortInformation()
    {
        var result = new List<SerialPortPortInformation>();

        try
        {
            using (var searcher = new ManagementClass("Win32_PnPEntity"))
            {
                foreach (ManagementObject devices in searcher.GetInstances())
                {
                    var classGuid = devices.GetPropertyValue("ClassGuid");
                    // Devices with a missing class GUID, or one that differs from this value after
                    // upper-casing, are skipped.
                    if (classGuid == null || classGuid.ToString()!.ToUpper() != "{4D36E978-E325-11CE-BFC1-08002BE10318}")
                    { 
                        continue;
                    }

                    var desc = devices.GetPropertyValue("Caption").ToString();
                    var manu = devices.GetPropertyValue("Manufacturer").ToString();
                    var pnpDeviceId = devices.GetPropertyValue("PnpDeviceID").ToString();

                    // Reads PortName under the device's Enum key. Registry.GetValue returns the ""
                    // default when the value itself is absent.
                    var portName = Registry
                        .GetValue(
                            "HKEY_LOCAL_MACHINE\\System\\CurrentControlSet\\Enum\\" + pnpDeviceId +
                            "\\Device Parameters", "PortName", "").ToString();

                    // Removes the port suffix from the caption, so "USB Serial Port (COM3)"
                    // becomes "USB Serial Port". A suffix at index 0 is left in place.
                    var portPos = desc!.IndexOf(" (COM");
                    if (portPos > 0)
                    {
                        desc = desc.Substring(0, portPos);
                    }

                    var newPort = new SerialPortPortInformation
                    {
                        Port = portName!, Description = desc, Manufacturer = manu,
                    };

                    // Clears the generic manufacturer label so the display shows only the
                    // description.
                    if (newPort.Manufacturer == "(Standard port types)")
                    {
                        newPort.Manufacturer = null;
                    }

                    result.Add(newPort);
                }
            }
        }
        catch (Exception ex)
        {
            Logging.Logging.Default?.Log(ex, "Error reading Serial Port from Win32_PnPEntity Registry: " + ex.Message);
        }

        // Names already listed are skipped using a case-insensitive comparison, so each port
        // appears once. The added entries carry only Port.
        var portsList = System.IO.Ports.SerialPort.GetPortNames().ToList();

        foreach (var port in portsList)
        {
            if (result.Any(x => x.Port!.Equals(port, StringComparison.CurrentCultureIgnoreCase)))
            {
                continue;
            }

            result.Add(new SerialPortPortInformation { Port = port });
        } 

        return result;
    }

    /// <summary>
    /// Runs the full WMI and registry query again on every read.
    /// </summary>
    public static List<SerialPortPortInformation> AvailablePortInformation => GetPortInformation();

    public static void OpenDeviceManager()
    {
        try
        {
            // Asks for elevation through the "runas" verb. Any failure, including a declined
            // prompt, is silently ignored.
            Process.Start(new ProcessStartInfo
            {
                Verb = "runas", UseShellExecute = true, FileName = "mmc.exe", Arguments = "devmgmt.msc",
            });
        }
        catch (Exception)
        {            
        }
    }
}
