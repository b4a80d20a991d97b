// Stand-in for the host platform's add-in SDK: only the members the add-in calls, doing plainly
// what the host would do with them.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EliteAddinHelper
{
    /// <summary>
    /// -1 means no linker channel.
    /// </summary>
    public enum LinkerChannel { Off = -1, Red, Green, Blue, Yellow }

    public enum Theme { Light, Dark }

    public enum TextSize { Small, Medium, Large }

    public interface IEliteAddin
    {
        bool InitializeAddin(int addinId);
        void SetUserInfo(string ixvavoId = null, string username = null, string password = null, string userType = null);
        IEliteAddinWindow OpenWindow(IntPtr frameHandle, string windowType = null);
        bool LegacyLoadLayoutData(string layoutData);
    }

    public interface IEliteAddinWindow
    {
        void OnFocused();
        void OnDestroy();
        bool LoadLayoutData(string data);
        string GetLayoutData();
        void ReceiveLinkerMessage(LinkerChannel channel, string symbol);
        IntPtr GetWindowHandle();
        void OnThemeChange(Theme theme);
        void OnTextSizeChange(TextSize size);
        string GetActiveSymbol();
        string PopulateTemplateDetails();
        void LoadFromTemplate(string details);
        void OnSymbolListsResponse(List<string> symbolLists);
        void OnSymbolsForSymbolListResponse(string listName, List<string> symbols);
    }

    public static class FrameHelper
    {
        /// <summary>
        /// The add-in windows that are open in a frame; linker messages go to each of them.
        /// </summary>
        internal static readonly List<IEliteAddinWindow> Windows = new List<IEliteAddinWindow>();

        /// <summary>
        /// Makes the form a borderless child that fills the frame control behind the handle. A child
        /// form is never activated itself, so the frame's activation is handed on to its OnFocused.
        /// </summary>
        public static void ParentFormToFrame(Form form, IntPtr frameHandle)
        {
            Control frame = Control.FromHandle(frameHandle);
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            frame.Controls.Add(form);
            if (form is IEliteAddinWindow window)
            {
                Windows.Add(window);
                form.Disposed += (sender, e) => Windows.Remove(window);
                if (frame is Form frameForm)
                {
                    frameForm.Activated += (sender, e) => window.OnFocused();
                }
            }
        }
    }

    public static class MessageManager
    {
        public static void SetWindowTitle(int id, IntPtr frameHandle, string title)
        {
            Control.FromHandle(frameHandle).Text = title;
        }

        /// <summary>
        /// Hands the channel and symbol to every open add-in window, the sender included.
        /// </summary>
        public static void SendLinkerMessage(int id, LinkerChannel channel, string symbol)
        {
            foreach (IEliteAddinWindow window in FrameHelper.Windows.ToArray())
            {
                window.ReceiveLinkerMessage(channel, symbol);
            }
        }

        public static void FocusWindow(int id, IntPtr frameHandle)
        {
            Console.WriteLine("FocusWindow " + id + " " + frameHandle);
        }

        public static void SendOpenWindowMessage(int id, bool newWindow, string info)
        {
            Console.WriteLine("SendOpenWindowMessage " + id + " " + newWindow + " " + info);
        }
    }
}
