using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeepCast.Tests {
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Gives each test the shipped Settings.xml and puts back what was there after it.
    /// </summary>
    public abstract class TestSupport : IDisposable {
        protected static readonly string SettingsPath =
            Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "Settings.xml");
        private readonly string _savedSettings = File.ReadAllText(SettingsPath);

        public virtual void Dispose() {
            File.WriteAllText(SettingsPath, _savedSettings);
            ReloadSettings();
        }

        /// <summary>
        /// Loads Settings.xml again, as a restart of the program does.
        /// </summary>
        protected static void ReloadSettings() {
            typeof(Settings).TypeInitializer.Invoke(null, null);
        }

        /// <summary>
        /// Runs the UI thread's messages until the condition holds or the seconds run out.
        /// </summary>
        protected static bool PumpUntil(Func<bool> condition, int seconds) {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed.TotalSeconds < seconds) {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }
    }
}
