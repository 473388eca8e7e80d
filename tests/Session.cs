/*
 * Drives the plug-in as a user would: the stand-in host window with a drawing, the plug-in's menu
 * entry, then the modal forms, one step per tick of a WinForms timer while ShowDialog blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using CamBam.CAD;
using CamBam.Geom;
using CamBam.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DigitizePlugin.Tests
{
    public class Session
    {
        public CamBamUI Host = new CamBamUI();
        public List<string> Messages = new List<string>();
        public string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        static readonly FieldInfo[] settings = typeof(Params).GetFields();
        static readonly object[] defaults = settings.Select(f => f.GetValue(null)).ToArray();

        // Settings as at the host's start; a drawing of Layer1 (an open polyline with a plunge at
        // its end and a closed one) and Layer2, which holds no polyline.
        public Session()
        {
            for (int i = 0; i < settings.Length; i++) settings[i].SetValue(null, defaults[i]);
            Directory.CreateDirectory(Dir);
            Layer layer = new Layer { Name = "Layer1" };
            layer.Entities.Add(Polyline(false, 0, 0, 5, 10, 0, 5, 10, 0, 0));
            layer.Entities.Add(Polyline(true, 0, 5, 2, 4, 5, 2, 4, 9, 3));
            Host.ActiveView.CADFile.Layers.Add(layer);
            Host.ActiveView.CADFile.Layers.Add(new Layer { Name = "Layer2" });
            DigitizePlugin.InitPlugin(Host);
        }

        static Polyline Polyline(bool closed, params double[] xyz)
        {
            Polyline p = new Polyline { Closed = closed };
            for (int i = 0; i < xyz.Length; i += 3)
                p.Points.Add(new PolylineItem { Point = new Point3F(xyz[i], xyz[i + 1], xyz[i + 2]) });
            return p;
        }

        public string File(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        // Clicks the menu entry, then tries each step on a tick until it returns true. A step that
        // opens a modal form goes on in the next ones, which a new timer ticks: a timer doesn't
        // tick again while its handler runs. A failure or a stall closes every form.
        public void Open(params Func<bool>[] steps)
        {
            ExceptionDispatchInfo failure = null;
            int next = 0;
            bool over = false;
            DateTime deadline = DateTime.Now.AddSeconds(60);
            Action arm = null;
            arm = () =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
                timer.Tick += delegate
                {
                    timer.Dispose();
                    if (over) return;
                    arm();
                    if (failure == null && DateTime.Now > deadline)
                        failure = ExceptionDispatchInfo.Capture(new TimeoutException("stalled before step " + next + " with " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.Name + " " + f.Text))));
                    if (failure != null)
                    {
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != Host).ToList()) f.Close();
                        return;
                    }
                    if (next >= steps.Length) return;
                    int i = next++;
                    try { if (!steps[i]()) next = i; }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                };
                timer.Start();
            };
            arm();
            Host.Menus.mnuPlugins.DropDownItems[0].PerformClick();
            while (failure == null && next < steps.Length) Application.DoEvents();
            over = true;
            if (failure != null) failure.Throw();
        }

        // The top form, when it is the named one (form name or class name).
        static Form Top(string name)
        {
            Form f = Application.OpenForms.Cast<Form>().LastOrDefault();
            return f != null && (f.Name == name || f.GetType().Name == name) ? f : null;
        }

        public static T Get<T>(Form f, string name) where T : Control
        {
            return (T)f.Controls.Find(name, true).Single();
        }

        // Acts on the named form once it is on top.
        public static Func<bool> On(string form, Action<Form> act)
        {
            return () => { Form f = Top(form); if (f == null) return false; act(f); return true; };
        }

        public static Func<bool> Until(string form, Func<Form, bool> done)
        {
            return () => { Form f = Top(form); return f != null && done(f); };
        }

        public static Func<bool> Click(string form, string button)
        {
            return On(form, f => Get<Button>(f, button).PerformClick());
        }

        public static Func<bool> Type(string form, string box, string text)
        {
            return On(form, f => Get<Control>(f, box).Text = text);
        }

        // Notes the message box's text, then presses the button that reads as given.
        public Func<bool> Answer(string button)
        {
            return On("MessageBoxForm", f =>
            {
                Messages.Add((string)f.GetType().GetProperty("UIAMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                f.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            });
        }

        // Types a path into the open or save file dialog and confirms it.
        public static Func<bool> Choose(string path)
        {
            return On("DialogForm", f =>
            {
                object dialog = Field(f, "owner");
                ((Control)Field(dialog, "fileNameComboBox")).Text = path;
                ((Button)Field(dialog, "openSaveButton")).PerformClick();
            });
        }

        static object Field(object o, string name)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null) return fi.GetValue(o);
            }
        }

        public static Func<bool> Close = Click("DigitizeUIForm", "cancelButton");
    }
}
