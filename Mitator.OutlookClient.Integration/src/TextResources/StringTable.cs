// The code's hidden string table. Its texts are not in the project's sources, and nothing here
// decodes or guesses them: every method returns string.Empty so that the code compiles and runs.
// What depends on those texts (progress and error messages, the Drive link, the folder archive's
// extension) behaves accordingly.
namespace Mitator.OutlookClient.Integration.TextResources
{
    /// <summary>
    /// Parameterless accessors numbered 00 to 26 with identical bodies; none reads or writes any
    /// state, so they can be called from any thread, in any order, and no result depends on an
    /// earlier call.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetCachedString00()
        {
            // string.Empty is never null and has Length 0: string.IsNullOrEmpty on it is true, and
            // using it as a format, e.g. string.Format(result, 5), also gives an empty string
            // because there is no {0} to fill.
            return string.Empty;
        }

        internal static string GetCachedString01()
        {
            return string.Empty;
        }

        internal static string GetCachedString02()
        {
            return string.Empty;
        }

        internal static string GetCachedString03()
        {
            return string.Empty;
        }

        internal static string GetCachedString04()
        {
            return string.Empty;
        }

        internal static string GetCachedString05()
        {
            return string.Empty;
        }

        internal static string GetCachedString06()
        {
            return string.Empty;
        }

        internal static string GetCachedString07()
        {
            return string.Empty;
        }

        internal static string GetCachedString08()
        {
            return string.Empty;
        }

        internal static string GetCachedString09()
        {
            return string.Empty;
        }

        /// <summary>
        /// With ==, the result equals only another empty string; string.Equals(result, null) is
        /// false.
        /// </summary>
        internal static string GetCachedString10()
        {
            return string.Empty;
        }

        /// <summary>
        /// Concatenation leaves the other parts unchanged: "a" + result + "b" is "ab".
        /// </summary>
        internal static string GetCachedString11()
        {
            return string.Empty;
        }

        internal static string GetCachedString12()
        {
            return string.Empty;
        }

        internal static string GetCachedString13()
        {
            return string.Empty;
        }

        internal static string GetCachedString14()
        {
            return string.Empty;
        }

        internal static string GetCachedString15()
        {
            return string.Empty;
        }

        internal static string GetCachedString16()
        {
            return string.Empty;
        }

        internal static string GetCachedString17()
        {
            return string.Empty;
        }

        internal static string GetCachedString18()
        {
            return string.Empty;
        }

        internal static string GetCachedString19()
        {
            return string.Empty;
        }

        internal static string GetCachedString20()
        {
            return string.Empty;
        }

        internal static string GetCachedString21()
        {
            return string.Empty;
        }

        internal static string GetCachedString22()
        {
            return string.Empty;
        }

        internal static string GetCachedString23()
        {
            return string.Empty;
        }

        internal static string GetCachedString24()
        {
            return string.Empty;
        }

        internal static string GetCachedString25()
        {
            return string.Empty;
        }

        internal static string GetCachedString26()
        {
            // Last accessor; each one returns the same static string.Empty instance, so even
            // reference comparisons between their results are equal.
            return string.Empty;
        }
    }
}
