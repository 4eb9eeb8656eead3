// Sends each job's bytes unchanged (a RAW job) to the named printer through the Windows spooler (winspool).
// Where there is no spooler (Mono on Linux) a stand-in appends each job to <temp>/RawPrinter/<printer>.prn.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LanvoLor
{
    public class RawPrinterHelper
    {
        static readonly string SpoolFolder = Path.Combine(Path.GetTempPath(), "RawPrinter");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        class DOC_INFO_1
        {
            public string pDocName;
            public string pOutputFile;
            public string pDatatype;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int StartDocPrinter(IntPtr hPrinter, int Level, [In] DOC_INFO_1 pDocInfo);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool StartPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool WritePrinter(IntPtr hPrinter, byte[] pBuf, int cbBuf, out int pcWritten);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool EndPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool ClosePrinter(IntPtr hPrinter);

        static bool SendBytesToPrinter(string szPrinterName, byte[] Bytes)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // Stand-in for the Windows spooler where there is none (Mono on Linux): each job's
                // bytes are appended to <printer name>.prn in the RawPrinter folder under the temp path.
                Directory.CreateDirectory(SpoolFolder);
                string Name = string.IsNullOrEmpty(szPrinterName) ? "Default" : szPrinterName;
                foreach (char c in Path.GetInvalidFileNameChars())
                    Name = Name.Replace(c, '_');
                using (FileStream fs = new FileStream(Path.Combine(SpoolFolder, Name + ".prn"), FileMode.Append, FileAccess.Write))
                    fs.Write(Bytes, 0, Bytes.Length);
                return true;
            }
            IntPtr hPrinter;
            int Written;
            bool Success = false;
            if (OpenPrinter(szPrinterName, out hPrinter, IntPtr.Zero))
            {
                if (StartDocPrinter(hPrinter, 1, new DOC_INFO_1 { pDocName = "Raw print job", pDatatype = "RAW" }) != 0)
                {
                    if (StartPagePrinter(hPrinter))
                    {
                        Success = WritePrinter(hPrinter, Bytes, Bytes.Length, out Written);
                        EndPagePrinter(hPrinter);
                    }
                    EndDocPrinter(hPrinter);
                }
                ClosePrinter(hPrinter);
            }
            return Success;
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
