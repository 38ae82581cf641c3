using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PDFApplication;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PDFApplication.Tests
{
    /// <summary>
    /// Runs a MainWindow on a UI thread of its own, as Application.Run does in Program, and
    /// marshals the test's steps to that thread.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        internal readonly MainWindow Window;
        readonly Thread thread;

        public Ui()
        {
            var shown = new ManualResetEventSlim();
            MainWindow window = null;
            thread = new Thread(() =>
            {
                window = new MainWindow();
                window.Shown += (s, e) => shown.Set();
                Application.Run(window);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(shown.Wait(30000), "the main window did not open");
            Window = window;
        }

        public T Do<T>(Func<T> step) { return (T)Window.Invoke(step); }
        public void Do(Action step) { Window.Invoke(step); }

        /// <summary>A private member of MainWindow, read on the UI thread.</summary>
        public T Get<T>(string name)
        {
            return Do(() => (T)(typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Window)));
        }

        /// <summary>A private method of MainWindow, called on the UI thread.</summary>
        public object Call(string name, params object[] args)
        {
            MethodInfo method = typeof(MainWindow).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return Do(() => method.Invoke(Window, args));
        }

        public static void WaitFor(Func<bool> condition, string what, int seconds = 30)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            Do(() => Window.Close());
            thread.Join(10000);
        }
    }
}
