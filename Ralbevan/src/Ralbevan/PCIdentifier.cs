/*
 * Reads hardware identification strings through WMI (System.Management) for disk drives, the
 * baseboard, the processor, the BIOS and logical volumes. One private helper queries a WMI class,
 * takes a single property from the first instance returned, and reports success when that text is
 * non-empty. The processor, BIOS and base getters call it repeatedly with further properties until
 * one yields text. GetUniqueId joins the processor and BIOS results, while GetVolumeSerial binds
 * one logical disk directly. No state is kept between calls, so each getter runs a fresh query.
 */
using System;
using System.Linq;
using System.Management;
namespace Ralbevan
{
    public class PCIdentifier
    {
        public PCIdentifier()
        {
        }


        /// <summary>
        /// Loads every instance of the named WMI class and copies the named property of the first
        /// instance into rszIdentifier; the loop breaks after one item, so later instances are
        /// never read. It returns true only when that text is non-empty. rszIdentifier is reset to
        /// empty first, so after an empty collection or an exception the caller sees empty text
        /// rather than the value it passed in.
        /// </summary>
        private static Boolean IdentifierFromManagmentObjectClass(String vstrManagementObjectClass, String vstrParameter, ref String rszIdentifier)
        {
            Boolean result = false;
            try
            {
                rszIdentifier = string.Empty;

                ManagementClass managementClass = new ManagementClass(vstrManagementObjectClass);
                ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();

                if (managementObjectCollection != null)
                {
                    foreach (ManagementObject managementObject in managementObjectCollection)
                    {
                        // A null property value makes ToString throw, which lands in the catch
                        // below and returns false with the identifier still empty.
                        rszIdentifier = managementObject[vstrParameter].ToString();
                        if (!string.IsNullOrEmpty(rszIdentifier))
                        {
                            result = true;
                        }
                        break;
                    }
                }
            }
            catch (System.Exception exception)
            {
                Console.WriteLine("Error in GetProcessorPhysicalId: " + exception.Message);
                // Errors are written to the console and passed to the CaldeRex singleton instead
                // of being rethrown, so callers only ever see a false result.
                CaldeRex caldeRex = CaldeRex.Instance;
                caldeRex.AppendToExceptionFile("Error in GetProcessorPhysicalId: ", exception);
            }

            return result;
        }

        public static Boolean GetDiskSignature(ref String szIdentifier)
        {
            return IdentifierFromManagmentObjectClass("Win32_DiskDrive", "SerialNumber", ref szIdentifier);
        }

        /// <summary>
        /// Compute a unique Id for a motherboard
        /// </summary>
        public static Boolean GetMotherboardSignature(ref String szIdentifier)
        {
            return IdentifierFromManagmentObjectClass("Win32_BaseBoard", "SerialNumber", ref szIdentifier);
        }


        /// <summary>
        /// Compute a unique Id for processor
        /// </summary>
        public static Boolean GetProcessorId(ref String szIdentifier)
        {
            // Tries ProcessorId, then Version, Name and Caption, and stops at the first non-empty
            // value. Success is judged from szIdentifier itself rather than the helper's result.
            // For example, an empty ProcessorId with a Version of "X" yields "X" and true.
            szIdentifier = string.Empty;
            Boolean b;
            b = IdentifierFromManagmentObjectClass("Win32_Processor", "ProcessorId", ref szIdentifier);
            if (string.IsNullOrEmpty(szIdentifier))
            {
                b = IdentifierFromManagmentObjectClass("Win32_Processor", "Version", ref szIdentifier);
                if (string.IsNullOrEmpty(szIdentifier))
                {
                    b = IdentifierFromManagmentObjectClass("Win32_Processor", "Name", ref szIdentifier);
                    if (string.IsNullOrEmpty(szIdentifier))
                    {
                        b = IdentifierFromManagmentObjectClass("Win32_Processor", "Caption", ref szIdentifier);
                        if (string.IsNullOrEmpty(szIdentifier))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compute an Id from Bios serial number.
        /// </summary>
        public static Boolean GetBiosId(ref String szIdentifier)
        {
            // Follows the same fallback pattern over five Win32_BIOS properties in order:
            // SerialNumber, Version, Name, IdentificationCode and Caption.
            szIdentifier = string.Empty;
            Boolean b;
            b = IdentifierFromManagmentObjectClass("Win32_BIOS", "SerialNumber", ref szIdentifier);
            if (string.IsNullOrEmpty(szIdentifier))
            {
                b = IdentifierFromManagmentObjectClass("Win32_BIOS", "Version", ref szIdentifier);
                if (string.IsNullOrEmpty(szIdentifier))
                {
                    b = IdentifierFromManagmentObjectClass("Win32_BIOS", "Name", ref szIdentifier);
                    if (string.IsNullOrEmpty(szIdentifier))
                    {
                        b = IdentifierFromManagmentObjectClass("Win32_BIOS", "IdentificationCode", ref szIdentifier);
                        if (string.IsNullOrEmpty(szIdentifier))
                        {
                            b = IdentifierFromManagmentObjectClass("Win32_BIOS", "Caption", ref szIdentifier);
                            if (string.IsNullOrEmpty(szIdentifier))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compute an Id from BaseBoard serial number.
        /// </summary>
        public static Boolean GetBaseId(ref String szIdentifier)
        {
            // Falls back from SerialNumber to Product to Caption, whereas GetMotherboardSignature
            // stops at the serial number even when it is empty.
            szIdentifier = string.Empty;
            Boolean b;
            b = IdentifierFromManagmentObjectClass("Win32_BaseBoard", "SerialNumber", ref szIdentifier);
            if (string.IsNullOrEmpty(szIdentifier))
            {
                b = IdentifierFromManagmentObjectClass("Win32_BaseBoard", "Product", ref szIdentifier);
                if (string.IsNullOrEmpty(szIdentifier))
                {
                    b = IdentifierFromManagmentObjectClass("Win32_BaseBoard", "Caption", ref szIdentifier);
                    if (string.IsNullOrEmpty(szIdentifier))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compute a unique Id from the processor and Bios ids.
        /// </summary>
        public static Boolean GetUniqueId(ref String szIdentifier)
        {
            // The result is false only when both parts are empty or an exception is caught; one
            // non-empty part is enough for true.
            Boolean bRes = true;

            String szProcId = string.Empty;
            String szBiosId = string.Empty;

            try
            {
                szIdentifier = string.Empty;

                GetProcessorId(ref szProcId);
                Boolean b = GetBiosId(ref szBiosId);
                if (string.IsNullOrEmpty(szProcId))
                {
                    if (string.IsNullOrEmpty(szBiosId))
                        bRes = false;
                }
            }
            catch
            {
                bRes = false;
            }
            // Assigned after the try, so the caller gets whatever parts were read even when the
            // result is false. For example, processor "P1" with an empty BIOS id gives "P1" and
            // true.
            szIdentifier = szProcId + szBiosId;
            return bRes;
        }


        /// <summary>
        /// Get the volume serial number from strDriveLetter
        /// </summary>
        /// If Drive Letter is empty or null (default), it 
        /// will use the "C" drive
        public static string GetVolumeSerial(string strDriveLetter)
        {
            //check/format
            if (string.IsNullOrEmpty(strDriveLetter))
            {
                strDriveLetter = "C";
            }
            // Doubles backslashes and escapes quotes so the letter can sit inside the quoted key
            // of the WMI object path. For example, "D" becomes the path
            // win32_logicaldisk.deviceid="D:".
            strDriveLetter = strDriveLetter.Replace("\\", "\\\\").Replace("\"", "\\\"");

            //get drive
            ManagementObject disk =
            new ManagementObject(@"win32_logicaldisk.deviceid=""" + strDriveLetter + @":""");

            //get the properties for this disk
            disk.Get();
            // Nothing here is wrapped in try, so an unknown drive or a WMI error propagates to the
            // caller, unlike the getters above.
            return disk["VolumeSerialNumber"].ToString();
        }
    }
}
