/*
 * Host entry point: InitializeAddin stores the id the host assigns, and each OpenWindow call
 * builds a new NewsForm with that id, parents it into the given frame and shows it.
 */
using System;
using System.Windows.Forms;
using EliteAddinHelper;

namespace NewsAddin
{
    public class NewsAddin : IEliteAddin
    {
        private int _addinId;

        public NewsAddin()
        {
        }

        public bool InitializeAddin(int addinId)
        {
            _addinId = addinId;
            return true;
        }

        /// <summary>
        /// User details are not kept.
        /// </summary>
        public void SetUserInfo(string ixvavoId = null, string username = null, string password = null, string userType = null) { }

        public IEliteAddinWindow OpenWindow(IntPtr frameHandle, string windowType = null)
        {
            NewsForm window = new NewsForm(_addinId, frameHandle);
            FrameHelper.ParentFormToFrame(window, frameHandle);
            window.Show();
            return window;
        }
        public bool LegacyLoadLayoutData(string layoutData)
        {
            return true;
        }
    }
}
