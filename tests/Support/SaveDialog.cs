using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace XB.Tests.Support
{
    /// <summary>
    /// Answers the save dialog a command opens, as a user would: types the path and clicks Save.
    /// Windows Forms runs under Mono with a display (Xvfb); the dialog's modal loop runs the timer.
    /// </summary>
    public static class SaveDialog
    {
        /// <returns>The watch for the dialog; dispose it once the command has run.</returns>
        public static System.IDisposable AnswerWith(string title, string path)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                if (dialog == null) return;
                timer.Dispose();
                // The file name box is the plain combo box that doesn't show a file type.
                All<ComboBox>(dialog).Single(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(*.")).Text = path;
                All<Button>(dialog).Single(b => b.Text == "Save").PerformClick();
            };
            timer.Start();
            return timer;
        }

        private static IEnumerable<T> All<T>(Control parent) where T : Control =>
            parent.Controls.Cast<Control>().SelectMany(c => (c is T t ? new[] { t } : new T[0]).Concat(All<T>(c)));
    }
}
