/*
 * Appends a timestamped error entry to a text log kept in a fixed folder on the C: drive, creating
 * the folder and the file first when they are absent. The entry records the current request URL
 * when the code runs inside an ASP.NET request, and the error message passed in. Any exception
 * raised while logging is swallowed, so callers in their own catch blocks never get a second
 * failure from here.
 */
using System;
using System.Globalization;
using System.IO;
using System.Web;

namespace FieldMaxHorizonConnector.ActivityLog
{

    /// <summary>
    /// Class for Activity log
    /// </summary>
    public static class  ActivityLogWritter
    {
        /// <summary>
        /// For log the error
        /// </summary>
        /// <param name="errorMessage">error message</param>
        public static void LogWriter( string errorMessage)
        {
            string LogFolder = string.Empty;
            try
            {
                LogFolder = "C:\\Syterel\\FieldMax"; 
                bool folderExists = Directory.Exists(LogFolder);
                if (!folderExists)
                {
                    Directory.CreateDirectory(LogFolder);
                }

                string logFile = "ActivityLog.txt";
                string sLogFile = LogFolder + "\\" + logFile;
                if (!System.IO.File.Exists(sLogFile)) 
                { 
                   // File.Create returns an open stream, and closing it at once releases the
                   // handle so AppendText below can open the same file.
                   System.IO.File.Create(sLogFile).Close(); 
                }
                using (StreamWriter w = File.AppendText(sLogFile))
                {
                    w.WriteLine("\r\nLog Entry : ");
                    // The timestamp is formatted with the invariant culture, so month names stay
                    // in English whatever the server culture is.
                    w.WriteLine(string.Format("{0}",
                        DateTime.Now.ToString("dd MMM yyyy hh:mm ss",
                        CultureInfo.InvariantCulture)));
                    // Outside a web request HttpContext.Current is null, so the URL part is empty
                    // and the line reads "Error in: . Error Message:" followed by the message.
                    string requestUrl = HttpContext.Current != null && HttpContext.Current.Request != null
                        ? HttpContext.Current.Request.Url.ToString()
                        : string.Empty;
                    string err = "Error in: " + requestUrl +
                                  ". Error Message:" + errorMessage;

                    w.WriteLine(err);
                    w.WriteLine("__________________________");
                    w.Flush();
                    w.Close();
                }
            }
            catch (Exception)
            {
                // Logging must not fail the caller.
            }
        }
    }
}
