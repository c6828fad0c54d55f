/*
 * Runs the main form on its own STA thread with a message loop, as Windows Forms needs, and acts
 * for the user: it clicks handlers, fills controls and answers every dialog. A WinForms timer on
 * that thread closes each message box and dialog with OK and records message box texts in
 * Messages, which tests read after Convert returns. Tests use it in this order: WriteSource,
 * BrowseSource, Convert, then Dispose. Parallel tests are turned off for the whole assembly
 * because the timer scans Application.OpenForms, which is shared by the whole process, so two
 * drivers at once would answer and record each other's boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuadeRio;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QuadeRio.Tests
{
    /// <summary>
    /// Runs frmMainControl on its own UI thread as Program does, answers its dialogs and message
    /// boxes, and calls its handlers as the user's clicks would.
    /// </summary>
    sealed class FormDriver : IDisposable
    {
        /// <summary>
        /// Assigned on the UI thread before Shown fires, and the constructor waits for Shown, so it
        /// is set once construction returns.
        /// </summary>
        public frmMainControl Form;
        /// <summary>
        /// Filled by the timer on the UI thread under a lock, in the order the boxes were found.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        public string FolderToPick;
        readonly Thread ui;

        /// <summary>
        /// The demo and professional flags go into the form's fields before Application.Run, so
        /// they are in place when it loads. The constructor waits up to 30 seconds for Shown and
        /// throws TimeoutException otherwise. The thread is a background thread, so a hung form
        /// does not keep the test process alive.
        /// </summary>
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
                // A Windows Forms timer ticks on the thread whose loop runs it, so AnswerDialogs
                // handles the forms on their own thread. It keeps ticking while a handler waits in
                // ShowDialog, because the modal loop dispatches its messages.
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

        /// <summary>
        /// Forms are matched by class name: MessageBoxForm for message boxes and DialogForm for
        /// dialogs. Both are closed with OK.
        /// </summary>
        void AnswerDialogs()
        {
            foreach (Form open in OpenForms())
            {
                // The main form and forms that are disposed or hidden are skipped, so only dialogs
                // on screen are answered.
                if (open == Form || open.IsDisposed || !open.Visible)
                    continue;
                string type = open.GetType().Name;
                if (type == "MessageBoxForm")
                {
                    // The text is read from the private field msgbox_text; if the type has no such
                    // field, the caption in Text is recorded instead.
                    FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    lock (Messages)
                        Messages.Add(text == null ? open.Text : (string)text.GetValue(open));
                    // Setting DialogResult on a modal form ends its ShowDialog. BeginInvoke queues
                    // the change, so the scan finishes first.
                    open.BeginInvoke(new MethodInvoker(() => open.DialogResult = DialogResult.OK));
                }
                else if (type == "DialogForm")
                {
                    open.BeginInvoke(new MethodInvoker(() => open.DialogResult = DialogResult.OK));
                }
            }
        }

        static IEnumerable<Form> OpenForms()
        {
            // Application.OpenForms changes as dialogs open and close, so it is copied under a
            // lock and the copy is what gets scanned.
            lock (Application.OpenForms)
            {
                var list = new List<Form>();
                foreach (Form f in Application.OpenForms) list.Add(f);
                return list;
            }
        }

        /// <summary>
        /// Writes a Thunderbird folder: the mbox Inbox (two messages), the mbox Sub.sbd\Work (two
        /// messages, one with an attachment), the single message Single.eml, an index file and a
        /// file that is no mail.
        /// </summary>
        public static string WriteSource(string root)
        {
            // Any earlier run in the same root is deleted first, so every run starts from the same
            // files.
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            string source = Path.Combine(root, "src");
            Directory.CreateDirectory(Path.Combine(source, "Sub.sbd"));
            // The extra newline separates the two mbox messages before the next From line.
            File.WriteAllText(Path.Combine(source, "Inbox"),
                Message("One", "Body one", "Tue, 5 Mar 2024 09:07:00 +0000", null) + "\n" +
                Message("Two", "Body two", "Wed, 6 Mar 2024 10:00:00 +0000", null));
            // Inbox.msf and prefs.js are not mail; the tests' counts of five files hold only if
            // the run leaves them out.
            File.WriteAllText(Path.Combine(source, "Inbox.msf"), "// <!-- <mdb:mork:z v=\"1.4\"/> -->");
            File.WriteAllText(Path.Combine(source, "prefs.js"), "user_pref(\"a\", 1);");
            File.WriteAllText(Path.Combine(source, "Sub.sbd", "Work"),
                Message("Three", "Body three", "Thu, 7 Mar 2024 11:00:00 +0000", "notes.txt") + "\n" +
                Message("Four", "Body four", "Fri, 8 Mar 2024 12:00:00 +0000", null));
            string single = Message("Five", "Body five", "Sat, 9 Mar 2024 13:00:00 +0000", null);
            // The first line, the mbox From separator, is cut off, so Single.eml starts with its
            // headers.
            File.WriteAllText(Path.Combine(source, "Single.eml"), single.Substring(single.IndexOf('\n') + 1));
            return source;
        }

        /// <summary>
        /// Every message gets the same mbox From line, whatever its Date header says. With an
        /// attachment, the body is multipart/mixed with boundary b1: a text part, then a text/plain
        /// part named after the attachment that holds "attached text".
        /// </summary>
        static string Message(string subject, string body, string date, string attachment)
        {
            string head = "From ann@example.com Tue Mar  5 09:07:00 2024\nFrom: Ann <ann@example.com>\nTo: bob@example.com\nSubject: " + subject + "\nDate: " + date + "\nMIME-Version: 1.0\n";
            if (attachment == null)
                return head + "Content-Type: text/plain\n\n" + body + "\n";
            return head + "Content-Type: multipart/mixed; boundary=b1\n\n--b1\nContent-Type: text/plain\n\n" + body +
                "\n--b1\nContent-Type: text/plain; name=" + attachment + "\nContent-Disposition: attachment; filename=" + attachment +
                "\n\nattached text\n--b1--\n";
        }

        /// <summary>Picks the source folder through the browse button and its folder dialog.</summary>
        public void BrowseSource(string folder)
        {
            // The path is set on the dialog before the handler shows it, and AnswerDialogs closes
            // the dialog with OK, so it closes with this folder selected.
            Get<FolderBrowserDialog>("folderBrowserDialog1").SelectedPath = folder;
            Click("btnBrowseSource_Click");
        }

        /// <summary>Sets target, format and naming as the user does, presses Convert and waits for the run.</summary>
        public void Convert(string target, int format, int naming = 0)
        {
            // The controls are set on the form's thread; OnUi needs a result, so the lambda
            // returns null.
            OnUi(() =>
            {
                Get<TextBox>("txtTargetPath").Text = target.Replace('/', '\\');
                Get<ComboBox>("RadMainCategories").SelectedIndex = format;
                // A naming of 0 leaves the naming box as the form set it.
                if (naming > 0)
                    Get<ComboBox>("RadSubSets").SelectedIndex = naming;
                return null;
            });
            Click("btnConvert_Click");
            // Click is synchronous, so thMain is read only after the handler has run. Join waits
            // up to two minutes and its result is ignored, so a run still busy at that point is
            // not reported here.
            Get<Thread>("thMain").Join(120000);
        }

        public T Get<T>(string name)
        {
            // A name that is not a field of frmMainControl makes GetField return null, which leads
            // to a NullReferenceException.
            return (T)typeof(frmMainControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
        }

        /// <summary>Runs the handlers on the form's thread one after the other, as quick clicks would.</summary>
        public void Click(params string[] handlers)
        {
            // Invoke blocks until every handler has returned. Each handler gets the form as sender
            // and EventArgs.Empty; a name that is not a non-public instance method makes GetMethod
            // return null, which leads to a NullReferenceException.
            Form.Invoke(new MethodInvoker(() =>
            {
                foreach (string handler in handlers)
                    typeof(frmMainControl).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new object[] { Form, EventArgs.Empty });
            }));
        }

        public object OnUi(Func<object> action)
        {
            // Runs the action on the form's thread, waits for it and returns its result.
            return Form.Invoke(action);
        }

        public void Dispose()
        {
            // Close runs on the UI thread and ends Application.Run. Any exception from Invoke,
            // such as when the form is already gone, is ignored, and the thread gets ten seconds
            // to end.
            try { Form.Invoke(new MethodInvoker(Form.Close)); } catch { }
            ui.Join(10000);
        }
    }
}
