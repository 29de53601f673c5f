/*
 * Stub helpers: each string method returns null, the void methods do nothing, and
 * MacOSHelperNative has no members.
 */
namespace DevToDev
{
    public class MacOSHelperNative
    {
    }

    /// <summary>
    /// Holds no fields, so no call here affects another, and callers get null from every string
    /// method whatever was called before.
    /// </summary>
    public class MacOSHelper
    {
        public static string dtd_g()
        {
            return null;
        }

        public static string dtd_o()
        {
            return null;
        }

        public static string dtd_p()
        {
            return null;
        }

        public static string dtd_a()
        {
            return null;
        }

        public static string dtd_e()
        {
            return null;
        }

        public static string dtd_f()
        {
            return null;
        }

        public static string dtd_d()
        {
            return null;
        }

        public static void dtd_z()
        {
        }

        /// <summary>
        /// Ignores value and returns null.
        /// </summary>
        public static string dtd_i(string value)
        {
            return null;
        }

        public static void dtd_j(string value)
        {
        }
    }
}
