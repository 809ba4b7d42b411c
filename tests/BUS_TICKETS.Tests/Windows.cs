using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using SmallProgress;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BUS_TICKETS.Tests
{
    static class Windows
    {
        /// <summary>
        /// Runs the worker in SmallProgressForm shown as a dialog, as the main window does, and
        /// gives back the last progress text that it showed.
        /// </summary>
        public static string RunInProgress(SmallProgressThread aWork)
        {
            using (SmallProgressForm form = new SmallProgressForm(aWork))
            {
                form.ShowDialog();
                return form.Controls["labelProgress"].Text;
            }
        }

        /// <summary>
        /// Closes each message box that opens while aAction runs on this thread and gives back
        /// their texts (Mono keeps a message box's text in msgbox_text).
        /// </summary>
        public static List<string> CloseMessageBoxes(Action aAction)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    foreach (Form form in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null && form.Visible)
                        {
                            texts.Add((string)text.GetValue(form));
                            form.Close();
                        }
                    }
                };
                timer.Start();
                aAction();
            }
            return texts;
        }
    }
}
