namespace evdaro.Licensing.Localization
{
    /// <summary>
    /// The texts of the licence file summary (XmlLicense.Describe).
    /// </summary>
    internal static class Strings
    {
        public static string LocalizedMessage03 => "Does not expire.";
        /// <summary>
        /// If these are passed to string.Format, extra arguments are ignored, but a placeholder
        /// with no argument throws FormatException, so this text needs two arguments.
        /// </summary>
        public static string LocalizedMessage05 => "Licence error: {0} ({1})";
        public static string LocalizedMessage07 => "Features:";
        public static string LocalizedMessage08 => "Fields:";
        public static string LocalizedMessage09 => "No features.";
        public static string LocalizedMessage10 => "No fields.";
        public static string LocalizedMessage11 => "No restrictions.";
        public static string LocalizedMessage12 => "Restrictions:";
        public static string LocalizedMessage13 => "Issued: {0}";
        public static string LocalizedMessage14 => "Licensee: {0} <{1}>";
        public static string LocalizedMessage16 => "Expires: {0}";
        public static string LocalizedMessage20 => "No licence file found.";
        public static string LocalizedMessage21 => "Licence state: {0}";
    }
}
