/*
 * Exposes each resource string as a read-only static property of Resources.Resource. Nothing is
 * cached or looked up at run time: each getter yields the constant that nameof produces from the
 * property's own identifier.
 */
namespace Resources
{
    /// <summary>
    /// The program's hidden resource strings. Their text is not given here: each member returns its
    /// own name.
    /// </summary>
    public static class Resource
    {
        /// <summary>
        /// Renaming a property changes both how callers reach it and the text it returns, because
        /// nameof follows the identifier.
        /// </summary>
        public static string appo_oil_s { get { return nameof(appo_oil_s); } }
        /// <summary>
        /// The text is the identifier itself, so joining this prefix to other text gives
        /// "licence_mismatch_prefix" followed by that text.
        /// </summary>
        public static string licence_mismatch_prefix { get { return nameof(licence_mismatch_prefix); } }
        public static string prop_Description { get { return nameof(prop_Description); } }
        /// <summary>
        /// If this is used as a property name with the Management classes in this program,
        /// "prop_DeviceId" matches no stored property, and the PropertyDataCollection indexer
        /// throws ManagementException.
        /// </summary>
        public static string prop_DeviceId { get { return nameof(prop_DeviceId); } }
        public static string prop_MACAddress { get { return nameof(prop_MACAddress); } }
        public static string prop_Manufacturer { get { return nameof(prop_Manufacturer); } }
        public static string prop_Organization { get { return nameof(prop_Organization); } }
        public static string prop_ProcessIdentifier { get { return nameof(prop_ProcessIdentifier); } }
        public static string prop_Product { get { return nameof(prop_Product); } }
        public static string prop_RegisteredUser { get { return nameof(prop_RegisteredUser); } }
        public static string prop_SerialNumber { get { return nameof(prop_SerialNumber); } }
        public static string prop_ServiceName { get { return nameof(prop_ServiceName); } }
        public static string prop_TimeZoneSetting { get { return nameof(prop_TimeZoneSetting); } }
        public static string prop_Version { get { return nameof(prop_Version); } }
        /// <summary>
        /// Joining this with select_Win32_TimeZone_end gives the two identifiers run together, not
        /// a query. A ManagementObjectSearcher here would find no "select * from" form in it and
        /// would return an empty collection.
        /// </summary>
        public static string select_Win32_TimeZone { get { return nameof(select_Win32_TimeZone); } }
        public static string select_Win32_TimeZone_end { get { return nameof(select_Win32_TimeZone_end); } }
        /// <summary>
        /// Like the other select_ members, this returns its identifier, which does not start with
        /// "select *", so a searcher in this program given this text yields no objects.
        /// </summary>
        public static string select_all_from_network_configuration { get { return nameof(select_all_from_network_configuration); } }
        public static string select_from_ProcessIdentifierDeviceId { get { return nameof(select_from_ProcessIdentifierDeviceId); } }
        public static string select_serial_Manufacturer_RegisteredUser { get { return nameof(select_serial_Manufacturer_RegisteredUser); } }
        public static string select_serial_manufacturer_version_prod { get { return nameof(select_serial_manufacturer_version_prod); } }
    }
}
