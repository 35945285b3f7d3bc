using System;

namespace UI.Helpers
{
    public static class BinaryHelper
    {
        /// <summary>
        /// The bytes as upper-case hex, two digits each.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }
    }
}
