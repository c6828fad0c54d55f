using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuadeRio;

namespace QuadeRio.Tests
{
    /// <summary>
    /// Runs frmMainControl on its own UI thread as Program does, answers its dialogs and message
    /// boxes, and calls its handlers as the user's clicks would.
    /// </summary>
    sealed class FormDriver : IDisposable
    {
        public frmMainControl Form;
        public readonly List<string> Messages = new List<string>();
        public string FolderToPick;
        readonly Thread ui;

        public FormDriver(bool professional = false, bool demo = true)
        {
            var loaded = new ManualResetEvent(false);
            ui = new Thread(() =>
            {
                Form = new frmMainControl();
                Form.blDemo = demo;
                Form.blProfessionalEd = professional;
                Form.strApplicationTitle = "Thunderbird to Domino";
                Form.strMessageBoxCaption = "Thunderbird to Domino";
                Form.Shown += (s, e) => loaded.Set();
                var timer = new System.Windows.Forms.Timer { Interval = 150 };
                timer.Tick += (s, e) => AnswerDialogs();
                timer.Start();
                Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!loaded.WaitOne(30000))
                throw new TimeoutException("the form did not load");
        }

        void AnswerDialogs()
        {
            foreach (Form open in OpenForms())
            {
                if (open == Form || open.IsDisposed || !open.Visible)
                    continue;
                string type = open.GetType().Name;
                if (type == "MessageBoxForm")
                {
                    FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    lock (Messages)
                        Messages.Add(text == null ? open.Text : (string)text.GetValue(open));
                    open.BeginInvoke(new MethodInvoker(() => open.DialogResult = DialogResult.OK));
                }
                else if (type == "DialogForm")
                {
                    Console.WriteLine("dialog: " + type + " " + open.Text);
                    open.BeginInvoke(new MethodInvoker(() => open.DialogResult = DialogResult.OK));
                }
            }
        }

        static IEnumerable<Form> OpenForms()
        {
            lock (Application.OpenForms)
            {
                var list = new List<Form>();
                foreach (Form f in Application.OpenForms) list.Add(f);
                return list;
            }
        }

        public T Get<T>(string name)
        {
            return (T)typeof(frmMainControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
        }

        public void Click(string handler)
        {
            Form.Invoke(new MethodInvoker(() => typeof(frmMainControl).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new object[] { Form, EventArgs.Empty })));
        }

        public object OnUi(Func<object> action)
        {
            return Form.Invoke(action);
        }

        public void Dispose()
        {
            try { Form.Invoke(new MethodInvoker(Form.Close)); } catch { }
            ui.Join(10000);
        }
    }
}
