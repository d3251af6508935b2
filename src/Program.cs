/*
 * Starts the application by running the main form's message loop.
 */
namespace DeepCast {
    using System;
    using System.Windows.Forms;

    static class Program {
        [MTAThread]
        static void Main() {
            Application.Run(new MainForm());
        }
    }
}
