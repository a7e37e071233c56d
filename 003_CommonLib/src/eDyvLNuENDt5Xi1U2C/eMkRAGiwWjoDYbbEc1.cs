namespace eDyvLNuENDt5Xi1U2C
{
    /// <summary>
    /// Stand-in for the obfuscator's hidden string table. The hidden strings are not recovered:
    /// every lookup gives an empty string and the byte transform hands its input back unchanged.
    /// </summary>
    public static class eMkRAGiwWjoDYbbEc1
    {
        public static string exnYuFjoV(int index)
        {
            return "";
        }

        public static byte[] eNDjt5Xi1(byte[] data)
        {
            return data;
        }
    }
}
