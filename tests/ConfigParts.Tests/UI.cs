using System;
using System.Windows.Forms;

namespace ConfigParts.Tests
{
    /// <summary>
    /// Drives the dialogs as a user would: finds controls by name, and answers a modal dialog
    /// from the idle loop of its ShowDialog.
    /// </summary>
    internal static class UI
    {
        public static T Get<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Once a form of that type name shows, runs answer on it; the handler returned cancels
        /// that (Application.Idle -= it).
        /// </summary>
        public static EventHandler WhenShown(string typeName, Action<Form> answer)
        {
            EventHandler idle = null;
            idle = delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible && form.GetType().Name == typeName)
                    {
                        Application.Idle -= idle;
                        answer(form);
                        return;
                    }
                }
            };
            Application.Idle += idle;
            return idle;
        }
    }
}
