using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace RALVOVIA.Tests.TimesDialogs
{
    /// <summary>Plays the user of the modal dialogs a handler opens: each step waits for the next
    /// form of its kind to show (dialog or message box) and acts on it.</summary>
    class Ui : IDisposable
    {
        readonly List<KeyValuePair<Func<Form, bool>, Action<Form>>> steps = new List<KeyValuePair<Func<Form, bool>, Action<Form>>>();
        DateTime progress = DateTime.Now;
        Exception failure;
        int taken;
        bool posted;
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        public readonly List<string> Messages = new List<string>();

        public Ui()
        {
            timer.Tick += delegate { Step(); };
            timer.Start();
        }

        /// <summary>Acts on the next form of type T once it is ready (by default, once it shows).</summary>
        public Ui On<T>(Action<T> act, Func<T, bool> ready = null) where T : Form
        {
            Add(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f is T && (ready == null || ready((T)f)), f => act((T)f)));
            return this;
        }

        /// <summary>Acts on the next form that matches (Mono's file dialogs have no public form type).</summary>
        public Ui When(Func<Form, bool> match, Action<Form> act)
        {
            Add(new KeyValuePair<Func<Form, bool>, Action<Form>>(match, act));
            return this;
        }

        /// <summary>A string of the Times program's resources (its Resources class is internal).</summary>
        public static string Text(string key)
        {
            return new System.Resources.ResourceManager("RALVOVIA.Times.Resources", typeof(RALVOVIA.Times.DatabaseExportImport).Assembly).GetString(key);
        }

        /// <summary>True once the book control shows a book with contents.</summary>
        public static bool Built(object dialog, string bookControl)
        {
            RALVOVIA.Books.Book b = Get<RALVOVIA.Books.BookControl>(dialog, bookControl).Book;
            return b != null && b.Fragments.Count > 0;
        }

        /// <summary>Answers the next message box, keeping its text in Messages.</summary>
        public Ui Answer(DialogResult result)
        {
            Add(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
                f.DialogResult = result;
            }));
            return this;
        }

        void Add(KeyValuePair<Func<Form, bool>, Action<Form>> step)
        {
            if (steps.Count == 0)
                progress = DateTime.Now;
            steps.Add(step);
        }

        void Step()
        {
            if ((steps.Count == 0 && failure == null) || posted)
                return;
            if (failure == null && DateTime.Now - progress > TimeSpan.FromSeconds(30))
                failure = new TimeoutException("no form for step " + (taken + 1));
            if (failure != null)
            {
                // Gives up: every dialog still open is cancelled so the handler under test returns.
                steps.Clear();
                foreach (Form f in new List<Form>(OpenForms()))
                    if (f.Modal)
                        f.DialogResult = DialogResult.Cancel;
                return;
            }
            foreach (Form f in new List<Form>(OpenForms()))
                if (f.Visible && steps[0].Key(f))
                {
                    Action<Form> act = steps[0].Value;
                    steps.RemoveAt(0);
                    taken++;
                    progress = DateTime.Now;
                    // Run outside the timer's tick: Mono fires no tick of a timer whose tick is still
                    // running, so a dialog the act opens would never see the next step.
                    posted = true;
                    f.BeginInvoke((MethodInvoker)delegate
                    {
                        posted = false;
                        try { act(f); }
                        catch (Exception e) { failure = failure ?? e; }
                    });
                    return;
                }
        }

        static IEnumerable<Form> OpenForms()
        {
            foreach (Form f in Application.OpenForms)
                yield return f;
        }

        public int Pending { get { return steps.Count; } }

        /// <summary>Lets the message loop run until the condition holds (at most 30 seconds).</summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
            if (failure != null)
                throw new Exception("a step failed", failure);
        }

        /// <summary>Calls the named private handler of a dialog, as its menu or control would.</summary>
        public static void Click(object dialog, string handler)
        {
            dialog.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                new[] { typeof(object), typeof(EventArgs) }, null).Invoke(dialog, new object[] { null, EventArgs.Empty });
        }

        public static T Get<T>(object dialog, string field)
        {
            for (Type t = dialog.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(dialog);
            }
            throw new MissingFieldException(dialog.GetType().Name, field);
        }
    }
}
