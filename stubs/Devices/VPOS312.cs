// Stand-in for the terminal's printer library VPOS (a device). The paper is the file Paper.txt in
// the working folder: Lib_PrnStart appends to it what was buffered since the last print.
using System;
using System.IO;
using System.Text;

namespace VPOS
{
    public static class VPOS312
    {
        public const int RET_OK = 0;
        public const int RET_FORMAT_ERROR = -1;
        public const int RET_PAPER_ERROR = -2;

        private const string PAPER_FILE = "Paper.txt";

        private static readonly StringBuilder buffer = new StringBuilder();

        public static int Lib_PrnInit()
        {
            buffer.Length = 0;
            return RET_OK;
        }

        /// <summary>
        /// The paper file has no shades of gray.
        /// </summary>
        public static int Lib_PrnSetGray(int level)
        {
            return RET_OK;
        }

        /// <summary>
        /// Buffers one line. The text is read as a format with no arguments, as the native call
        /// does: "%%" prints "%", any other '%' is a format error.
        /// </summary>
        public static int Lib_PrnStr(byte[] text)
        {
            string format = Encoding.ASCII.GetString(text);
            StringBuilder line = new StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] == '%')
                {
                    if (i + 1 == format.Length || format[i + 1] != '%')
                    {
                        return RET_FORMAT_ERROR;
                    }
                    i++;
                }
                line.Append(format[i]);
            }
            buffer.AppendLine(line.ToString());
            return RET_OK;
        }

        public static int Lib_PrnStart()
        {
            try
            {
                File.AppendAllText(PAPER_FILE, buffer.ToString());
                buffer.Length = 0;
                return RET_OK;
            }
            catch (IOException)
            {
                return RET_PAPER_ERROR;
            }
        }

        public static string f_sVPOSRpsCode(int code)
        {
            switch (code)
            {
                case RET_OK:
                    return "OK";
                case RET_FORMAT_ERROR:
                    return "Invalid print format";
                case RET_PAPER_ERROR:
                    return "Printer out of paper";
                default:
                    return "Printer error " + code;
            }
        }

        public static string GetOSVER()
        {
            return Environment.OSVersion.VersionString;
        }

        public static DateTime GetTerminalDate()
        {
            return DateTime.Now;
        }
    }
}
