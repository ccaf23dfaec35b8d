/*
 * Reads one property from WMI through System.Management and returns the first value any instance
 * yields, as a string, or "" when none does. Three getters pass fixed property names, and the
 * integer getter converts its result, mapping "" to 0.
 */
using System;
using System.Management;

namespace Support
{
    internal class WmiReader
    {
        public WmiReader()
        {
        }

        // Returns the first readable value of the property over all instances of the class
        public string QueryWmiProperty(string className, string propertyName)
        {
            string value = "";
            ManagementClass managementClass = new ManagementClass(className);
            ManagementObjectCollection instances = managementClass.GetInstances();
            foreach (ManagementObject instance in instances)
            {
                if (value == "")
                {
                    try
                    {
                        // A missing or null property throws here, and the empty catch swallows it
                        // so the loop moves on to the next instance.
                        value = instance[propertyName].ToString();
                        break;
                    }
                    catch
                    {
                    }
                }
            }
            // This is also "" when the class has no instances.
            return value;
        }

        public string GetWmiValueA()
        {
            return QueryWmiProperty("WMI_CLASS", "PROPERTY_A");
        }

        public string GetWmiValueB()
        {
            return QueryWmiProperty("WMI_CLASS", "PROPERTY_B");
        }

        public string GetWmiValueC()
        {
            return QueryWmiProperty("WMI_CLASS", "PROPERTY_C");
        }

        public int GetWmiIntValue()
        {
            string value = QueryWmiProperty("WMI_CLASS", "PROPERTY_D");
            // No instance giving a value returns 0.
            return value == "" ? 0 : Convert.ToInt32(value);
        }
    }
}
