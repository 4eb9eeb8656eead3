// Stand-in for the raw printer spooler: each job's bytes are appended to <printer name>.prn in the RawPrinter folder under the temp path.
using System.IO;
using System.Text;

namespace LanvoLor
{
    public class RawPrinterHelper
    {
        static readonly string SpoolFolder = Path.Combine(Path.GetTempPath(), "RawPrinter");

        static bool SendBytesToPrinter(string szPrinterName, byte[] Bytes)
        {
            Directory.CreateDirectory(SpoolFolder);
            string Name = string.IsNullOrEmpty(szPrinterName) ? "Default" : szPrinterName;
            foreach (char c in Path.GetInvalidFileNameChars())
                Name = Name.Replace(c, '_');
            using (FileStream fs = new FileStream(Path.Combine(SpoolFolder, Name + ".prn"), FileMode.Append, FileAccess.Write))
                fs.Write(Bytes, 0, Bytes.Length);
            return true;
        }

        /// <summary>
        /// The text goes out one byte per character, as the printer's own code page expects.
        /// </summary>
        public static bool SendStringToPrinter(string szPrinterName, string szString)
        {
            return SendBytesToPrinter(szPrinterName, Encoding.GetEncoding(28591).GetBytes(szString));
        }

        public static bool SendFileToPrinter(string szPrinterName, string szFileName)
        {
            return SendBytesToPrinter(szPrinterName, File.ReadAllBytes(szFileName));
        }
    }
}
