// Example host: does the host platform's part and no more. It opens two frame windows side by
// side and one news window in each, from one add-in.
using System;
using System.Drawing;
using System.Windows.Forms;
using EliteAddinHelper;

namespace ExampleHost
{
    public static class Program
    {
        /// <summary>
        /// A layout JSON given as the first argument goes to the first window.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var addin = new NewsAddin.NewsAddin();
            addin.InitializeAddin(1);
            int open = 2;
            for (int i = 0; i < 2; i++)
            {
                var frame = new Form { Text = "News", StartPosition = FormStartPosition.Manual, Location = new Point(10 + i * 740, 10), Size = new Size(730, 440) };
                IEliteAddinWindow window = addin.OpenWindow(frame.Handle);
                if (i == 0 && args.Length > 0)
                {
                    window.LoadLayoutData(args[0]);
                }
                frame.FormClosing += (sender, e) =>
                {
                    Console.WriteLine(window.GetLayoutData());
                    window.OnDestroy();
                };
                frame.FormClosed += (sender, e) =>
                {
                    if (--open == 0)
                    {
                        Application.Exit();
                    }
                };
                frame.Show();
            }
            Application.Run();
        }
    }
}
