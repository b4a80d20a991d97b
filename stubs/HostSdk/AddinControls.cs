// Stand-in for the host platform's add-in SDK: the two buttons the add-in's designer places.
using System;
using System.Windows.Forms;
using EliteAddinHelper;

namespace AddinControls
{
    public class ThemedButton : Button
    {
    }

    /// <summary>
    /// Each click steps to the next channel, and from the last one back to off.
    /// </summary>
    public class LinkerButton : Button
    {
        private LinkerChannel _currentLink = LinkerChannel.Off;

        public LinkerChannel CurrentLink
        {
            get { return _currentLink; }
            set
            {
                _currentLink = value;
                Text = "Linker " + value;
            }
        }

        public bool ShouldSendLinkerMessage(string symbol)
        {
            return CurrentLink != LinkerChannel.Off && !string.IsNullOrEmpty(symbol);
        }

        protected override void OnClick(EventArgs e)
        {
            LinkerChannel next = CurrentLink + 1;
            CurrentLink = Enum.IsDefined(typeof(LinkerChannel), next) ? next : LinkerChannel.Off;
            base.OnClick(e);
        }
    }
}
