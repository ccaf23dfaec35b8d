/*
 * Reads hardware identifiers of the local machine through WMI. The private Identifier helper reads
 * one property from the first instance of a WMI class. The public getters call it for a fixed
 * sequence of properties and stop at the first non-empty value, and GetUniqueId joins the
 * processor and BIOS results. Failures inside Identifier are logged and show up as an empty
 * string, while GetVolumeSerial queries a logical disk directly and lets its exceptions reach the
 * caller.
 */
using System;
using System.Linq;
using System.Management;

namespace MelvoLin.PCIdentifier
{
    public class PCIdentifier
    {
        /// <summary>
        /// Only the first instance returned is examined: its property text is copied out, and the
        /// method returns true when that text is non-empty. szIdentifier is reset first, so a
        /// failure leaves it empty. A property with no value makes ToString throw, which is logged
        /// and gives false with an empty result.
        /// </summary>
        private static bool Identifier(string szWmiClass, string szWmiProperty, ref string szIdentifier)
        {
            bool bRetVal = false;
            try
            {
                szIdentifier = string.Empty;
                ManagementClass wmiClass = new ManagementClass(szWmiClass);
                ManagementObjectCollection wmiCollection = wmiClass.GetInstances();
                if (wmiCollection != null)
                {
                    foreach (ManagementObject wmiObject in wmiCollection)
                    {
                        szIdentifier = wmiObject[szWmiProperty].ToString();
                        // An empty value also ends the search; later instances are not tried.
                        if (string.IsNullOrEmpty(szIdentifier))
                        {
                            break;
                        }

                        bRetVal = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("PCIdentifier.Identifier", ex);
            }

            return bRetVal;
        }


        public static bool GetDiskSignature(ref string szIdentifier)
        {
            // The result comes from the first disk drive WMI lists.
            return Identifier("Win32_DiskDrive", "Signature", ref szIdentifier);
        }


        public static bool GetMotherboardSignature(ref string szIdentifier)
        {
            // Same value as the first step of GetBaseId, without its fallbacks.
            return Identifier("Win32_BaseBoard", "SerialNumber", ref szIdentifier);
        }

        /// <summary>
        /// Tries ProcessorId, then Name, Manufacturer and MaxClockSpeed, stopping at the first
        /// non-empty value. Identifier's return value is not needed, because a failed call leaves
        /// szIdentifier empty, which each step tests. For example, an empty ProcessorId with a Name
        /// present returns true with the Name.
        /// </summary>
        public static bool GetProcessorId(ref string szIdentifier)
        {
            bool bRetVal = true;

            szIdentifier = string.Empty;
            Identifier("Win32_Processor", "ProcessorId", ref szIdentifier);
            if (string.IsNullOrEmpty(szIdentifier))
            {
                Identifier("Win32_Processor", "Name", ref szIdentifier);
                if (string.IsNullOrEmpty(szIdentifier))
                {
                    Identifier("Win32_Processor", "Manufacturer", ref szIdentifier);
                    if (string.IsNullOrEmpty(szIdentifier))
                    {
                        Identifier("Win32_Processor", "MaxClockSpeed", ref szIdentifier);
                        if (string.IsNullOrEmpty(szIdentifier))
                        {
                            // False only when all four properties were empty or unreadable.
                            bRetVal = false;
                        }
                    }
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Same fallback chain for the BIOS: SerialNumber, SMBIOSBIOSVersion, ReleaseDate, Version,
        /// then Manufacturer.
        /// </summary>
        public static bool GetBiosId(ref string szIdentifier)
        {
            bool bRetVal = true;

            szIdentifier = string.Empty;
            Identifier("Win32_BIOS", "SerialNumber", ref szIdentifier);
            if (string.IsNullOrEmpty(szIdentifier))
            {
                Identifier("Win32_BIOS", "SMBIOSBIOSVersion", ref szIdentifier);
                if (string.IsNullOrEmpty(szIdentifier))
                {
                    Identifier("Win32_BIOS", "ReleaseDate", ref szIdentifier);
                    if (string.IsNullOrEmpty(szIdentifier))
                    {
                        Identifier("Win32_BIOS", "Version", ref szIdentifier);
                        if (string.IsNullOrEmpty(szIdentifier))
                        {
                            Identifier("Win32_BIOS", "Manufacturer", ref szIdentifier);
                            if (string.IsNullOrEmpty(szIdentifier))
                            {
                                bRetVal = false;
                            }
                        }
                    }
                }
            }

            return bRetVal;
        }



        /// <summary>
        /// Fallback chain for the base board: SerialNumber, Name, then Manufacturer.
        /// </summary>
        public static bool GetBaseId(ref string szIdentifier)
        {
            bool bRetVal = true;

            szIdentifier = string.Empty;
            Identifier("Win32_BaseBoard", "SerialNumber", ref szIdentifier);
            if (string.IsNullOrEmpty(szIdentifier))
            {
                Identifier("Win32_BaseBoard", "Name", ref szIdentifier);
                if (string.IsNullOrEmpty(szIdentifier))
                {
                    Identifier("Win32_BaseBoard", "Manufacturer", ref szIdentifier);
                    if (string.IsNullOrEmpty(szIdentifier))
                    {
                        bRetVal = false;
                    }
                }
            }

            return bRetVal;
        }


        /// <summary>
        /// Returns false only when both parts are empty or an exception escapes the getters. The
        /// result is the processor value followed directly by the BIOS value, e.g. "ABC" and "123"
        /// give "ABC123"; if one part is empty, only the other remains.
        /// </summary>
        public static bool GetUniqueId(ref string szIdentifier)
        {
            bool bRetVal = true;
            string szProcessorId = string.Empty;
            string szBiosId = string.Empty;

            try
            {
                szIdentifier = string.Empty;

                // Build a unique key for the machine from the Processor Id and the Bios Id.

                GetProcessorId(ref szProcessorId);
                GetBiosId(ref szBiosId);

                if (string.IsNullOrEmpty(szProcessorId) && string.IsNullOrEmpty(szBiosId))
                {
                    bRetVal = false;
                }
            }
            catch
            {
                bRetVal = false;
            }

            // Set after the try, so parts read before an exception are still returned.
            szIdentifier = szProcessorId + szBiosId;
            return bRetVal;

        }


        public static string GetVolumeSerial(string strDriveLetter)
        {
            if (string.IsNullOrEmpty(strDriveLetter))
            {
                // Defaults to drive C. Callers pass the letter without a colon, since one is
                // appended below, e.g. "D" queries deviceid "D:".
                strDriveLetter = "C";
            }

            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + strDriveLetter + ":\"");
            // Get throws if no such logical disk exists, and a missing serial makes ToString
            // throw; neither is caught here.
            disk.Get();
            return disk["VolumeSerialNumber"].ToString();
        }
    }
}
