using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

// Mono's WinForms driver is not thread-safe: test classes that open forms on different threads at once crash the host.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests.SetupChain
{
    /// <summary>
    /// Plays steps on the modal dialog that the code under test opens, each when its message loop is idle,
    /// and closes the message boxes it shows, returning their texts (Mono's message box keeps it in msgbox_text).
    /// </summary>
    static class SetupDialogs
    {
        public static List<string> Run<T>(Action show, params Action<T>[] steps) where T : Form
        {
            List<string> messages = new List<string>();
            Queue<Action<T>> queue = new Queue<Action<T>>(steps);
            Exception failure = null;
            bool busy = false;
            EventHandler idle = (sender, e) =>
            {
                Form[] open = Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToArray();
                foreach (Form box in open)
                {
                    FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        messages.Add((string)text.GetValue(box));
                        box.Close();
                        return;
                    }
                }
                T dialog = open.OfType<T>().LastOrDefault();
                if (busy || dialog == null || queue.Count == 0)
                    return;
                busy = true;
                try { queue.Dequeue()(dialog); }
                catch (Exception ex) { failure = ex; queue.Clear(); dialog.Close(); }
                finally { busy = false; }
            };
            Application.Idle += idle;
            try { show(); }
            finally { Application.Idle -= idle; }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            return messages;
        }

        public static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static string Scratch()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>C:\HTemp.txt: under MONO_IOMAP=all the folder "C:" in the working directory stands for the C: drive.</summary>
        public static string HTemp()
        {
            Directory.CreateDirectory("C:");
            return Path.GetFullPath("C:/HTemp.txt");
        }

        /// <summary>A placeholder program made by a test: a shell script, which Mono starts like an exe.</summary>
        public static void Placeholder(string path, string script)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + script + "\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }
    }
}
