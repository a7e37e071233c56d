namespace QzTaskPlanService.Helper
{
    /// <summary>
    /// Stand-in for the obfuscator's hidden string table. The hidden strings are not recovered:
    /// every lookup gives an empty string, so the plan jobs that are built from them do not work.
    /// </summary>
    internal static class StringTable
    {
        internal static string Get(int index)
        {
            return "";
        }
    }
}
