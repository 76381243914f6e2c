using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using CalvaTro;
using Initializer;
using LogMonitor;
using selmcrmi;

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
        /// Calls a method of a page as its designer-wired handlers are called, private ones too.
        /// </summary>
        public static object Call(object page, string method, params object[] args)
        {
            return page.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(page, args);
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
    

        /// <summary>
        /// Runs the message loop until no background worker of the page is busy.
        /// </summary>
        public static void Wait(Control page)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            bool busy = true;
            while (busy && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
                busy = false;
                foreach (FieldInfo field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                    if (field.FieldType == typeof(BackgroundWorker) && ((BackgroundWorker)field.GetValue(page)).IsBusy)
                        busy = true;
            }
            Application.DoEvents();
        }

        /// <summary>
        /// The console's framework on the test's store, joined as FormApplication joins it (its
        /// Controller and main form are internal), then initialized with the licence stand-in.
        /// </summary>
        public static IFramework StartConsole(out Form mainForm)
        {
            Assembly calvaTro = typeof(IFramework).Assembly;
            mainForm = (Form)Activator.CreateInstance(calvaTro.GetType("CalvaTro.FrmMain"), true);
            IFramework controller = (IFramework)Activator.CreateInstance(calvaTro.GetType("CalvaTro.Controller"), new ProductInformation());
            ResourceManager resources = new ResourceManager("LogMonitor.Properties.Resources", typeof(ProductInformation).Assembly);
            controller.GetType().GetMethod("Initialize").Invoke(controller, new object[] { mainForm, resources, null });
            new ConfigNVPs().SetValue("initializer", "showAtStartup", "0");
            new AppInitializer().RunInitialization(controller);
            return controller;
        }
    }
}
