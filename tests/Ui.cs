using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELDERIX.Library.DataAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PAY.Tests
{
    /// <summary>
    /// The program's folder as PAY sees it (Application.StartupPath, which under the test host is the
    /// host's folder), laid out as the build lays out PAY's, and a driver that answers PAY's modal
    /// dialogs the way a user would: message boxes, the input box, the import summary, PAY101.
    /// </summary>
    public static class Ui
    {
        public static readonly Queue<object> Answers = new Queue<object>();
        public static readonly List<string> Messages = new List<string>();
        public static readonly Dictionary<string, Action<Form>> OnForm = new Dictionary<string, Action<Form>>();
        private static readonly HashSet<Form> handled = new HashSet<Form>();
        private static Timer timer;

        public static string ProgramDir { get { return Application.StartupPath; } }

        /// <summary>A fresh program folder (empty database with its blank company row) and a main window.</summary>
        public static PAY002 Start()
        {
            foreach (PAY002 open in Application.OpenForms.OfType<PAY002>().ToArray()) open.Close();
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(ProgramDir, "Tmp"));
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "Tmp")))
                File.Copy(file, Path.Combine(ProgramDir, "Tmp", Path.GetFileName(file)), true);
            File.Copy(Path.Combine(bin, "PAY.MDB"), Path.Combine(ProgramDir, "PAY.MDB"), true);
            File.Copy(Path.Combine(bin, "PAY.key"), Path.Combine(ProgramDir, "PAY.key"), true);
            Answers.Clear();
            Messages.Clear();
            OnForm.Clear();
            if (timer == null)
            {
                timer = new Timer { Interval = 30 };
                timer.Tick += delegate { AnswerDialogs(); };
                timer.Start();
            }
            PAY002 main = new PAY002();
            main.Show();
            return main;
        }

        /// <summary>An empty folder of its own under the temp folder.</summary>
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "PAYTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static T Open<T>(PAY002 main, string menu) where T : Form
        {
            main.MainMenuStrip.Items[menu].PerformClick();
            Application.DoEvents();
            return main.MdiChildren.OfType<T>().Single();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Set(Control parent, string name, string text)
        {
            Find<Control>(parent, name).Text = text;
        }

        public static void Click(Control parent, string button)
        {
            Find<Button>(parent, button).PerformClick();
            Application.DoEvents();
        }

        public static T Field<T>(object obj, string name)
        {
            return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        /// <summary>Pumps messages until the condition holds (a worker thread's dialogs are answered meanwhile).</summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < until, "timed out waiting");
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public static System.Data.DataTable Query(string sql)
        {
            DataAccessBase access = new DataAccessBase();
            System.Data.DataTable table = access.RunSQL(sql, "T", "default");
            Assert.Equal("", access.ErrorMsg);
            return table;
        }

        public static void Sql(string sql)
        {
            new DataAccessBase().RunSQL(sql);
        }

        /// <summary>
        /// Message boxes: OK-only ones are acknowledged, others take the next queued DialogResult.
        /// The print and file dialogs are accepted.
        /// The input box takes the next queued string; the import summary is read and closed; a
        /// form named in OnForm gets its action.
        /// </summary>
        private static void AnswerDialogs()
        {
            Form[] forms;
            try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return; }
            foreach (Form form in forms)
            {
                lock (handled) if (!form.Visible || !form.IsHandleCreated || !handled.Add(form)) continue;
                Action<Form> action;
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add(Private<string>(form, "msgbox_text"));
                    bool okOnly = Private<MessageBoxButtons>(form, "msgbox_buttons") == MessageBoxButtons.OK;
                    Close(form, okOnly ? DialogResult.OK : (DialogResult)Answers.Dequeue());
                }
                else if (form.GetType().Name == "DialogForm")
                {
                    // the print dialog, or the file dialog with the file name set beforehand
                    Button accept = form.Controls.OfType<Button>().First(b => b.Text == "OK" || b.Text == "Open");
                    form.BeginInvoke(new MethodInvoker(accept.PerformClick));
                }
                else if (form.Controls.ContainsKey("txtInput"))
                {
                    string answer = (string)Answers.Dequeue();
                    Invoke(form, delegate { form.Controls["txtInput"].Text = answer; form.DialogResult = answer == null ? DialogResult.Cancel : DialogResult.OK; });
                }
                else if (form is ErrMsgForm)
                {
                    // read on the form's own (worker) thread; before its Load has run, a later tick tries again
                    form.BeginInvoke(new MethodInvoker(delegate
                    {
                        string text = Find<TextBox>(form, "txtMessage").Text;
                        if (text == "") lock (handled) handled.Remove(form);
                        else { Messages.Add(text); form.Close(); }
                    }));
                }
                else if (OnForm.TryGetValue(form.GetType().Name, out action))
                {
                    // run from the dialog's own message loop, so that the dialogs it opens are answered too
                    form.BeginInvoke(new MethodInvoker(delegate { action(form); }));
                }
            }
        }

        private static T Private<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private static void Close(Form form, DialogResult result)
        {
            Invoke(form, delegate { form.DialogResult = result; });
        }

        private static void Invoke(Form form, MethodInvoker action)
        {
            if (form.InvokeRequired) form.BeginInvoke(action);
            else action();
        }
    }
}
