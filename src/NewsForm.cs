using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Threading;
using System.Linq;
using System.Drawing;
using AddinControls;
using EliteAddinHelper;

namespace NewsAddin
{
    public partial class NewsForm : Form, IEliteAddinWindow
    {
        private NewsData _data;

        public NewsForm(int id, IntPtr frameHandle)
        {
            _data = new NewsData();
            _data.Id = id;
            _data.FrameHandle = frameHandle;
            // -1 means no linker channel until a layout is loaded.
            _data.LinkerChannel = -1;
            _data.Symbol = "";

            InitializeComponent();
            InitializeListView();

            // lstHeadlines is created here but only added to Controls in NewsForm_Load, after
            // SetupListView has run.
            lstHeadlines.Size = new Size(this.Size.Width - 41, grpSummary.Top - txtSymbol.Bottom - 10);
            DoubleBuffered = true;
        }
        private void InitializeListView()
        {
            lstHeadlines = new ListViewExt(this);
        }

        private void NewsForm_Load(object sender, EventArgs e)
        {
            txtSymbol.Select();
            lstHeadlines.SetupListView();
            this.Controls.Add(lstHeadlines);
            lnkViewFull.Enabled = false;
        }

        public void HandleLinkerMessage(LinkerChannel channel, string symbol)
        {
            if (channel == linkerButton.CurrentLink)
            {
                // An identical symbol is ignored, so repeated linker broadcasts do not trigger
                // another fetch.
                if (symbol != _data.Symbol)
                {
                    _data.Symbol = symbol;
                    txtSymbol.Text = symbol;
                    // The old headlines go as they do on Search, so no row is left pointing into
                    // the previous feed while the new one loads.
                    lstHeadlines.Items.Clear();
                    String upSymbol = _data.Symbol.ToUpper();
                    MessageManager.SetWindowTitle(_data.Id, _data.FrameHandle, upSymbol + " Search Results");
                    OnSymbolChanged();
                }
            }
        }

        /// <summary>
        /// Method that queries the API for syndication feed data 
        /// (stock news) and stores it in _data.Feed. This
        /// method should run on its own thread so the search button is not frozen during
        /// http requests.
        /// </summary>
        /// <param name="symbol">Stock Symbol to search for.</param>
        private void GetNews(string symbol)
        {

            // The symbol is appended unescaped, so the raw text of the box becomes part of the
            // query string.
            string url = Environment.GetEnvironmentVariable("NEWS_FEED_URL") ?? "http://finance.yahoo.com/rss/headline?s=";
            url += symbol;
            XmlReader reader = null;

            try
            {
                // Runs on a worker thread, so every control access goes through Invoke below.
                reader = XmlReader.Create(url);
                SyndicationFeed feed = SyndicationFeed.Load(reader);


                // update _data on the UI thread
                this.Invoke(new MethodInvoker(() => {
                    // Drops the result when the symbol changed while this request was in flight,
                    // so a slow reply never overwrites newer results.
                    if (symbol == _data.Symbol)
                    {
                        // The linker broadcast is sent only after a successful fetch for the
                        // current symbol.
                        if(linkerButton.ShouldSendLinkerMessage(symbol))
                        { 
                            MessageManager.SendLinkerMessage(_data.Id, linkerButton.CurrentLink, symbol);
                        }
                        _data.Feed = feed;
                        UpdateListBox();
                    }
                }));
            }
            catch(Exception e)
            {
                // Fetch and parse failures are only traced; the list keeps showing "Searching...".
                System.Diagnostics.Trace.AutoFlush = true;
                System.Diagnostics.Trace.Indent();
                System.Diagnostics.Trace.WriteLine("\n"+e.ToString()+"\n");
                System.Diagnostics.Trace.Unindent();
            }
            finally
            {
                // Closed here so that the reader and its network stream go even when Load throws.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Parses news from _data.Feed and displays news headlines in list box.
        /// </summary>
        private void UpdateListBox()
        {
            lstHeadlines.SetIsSearching(false);

            // The feed answers an unknown symbol with an item whose title contains this text; an
            // empty feed has no results either.
            if(!_data.Feed.Items.Any() || _data.Feed.Items.First().Title.Text.Contains("RSS feed not found"))
            {

                lstHeadlines.Items.Add("No results found");
                return;
            }

            foreach (SyndicationItem item in _data.Feed.Items)
            {
                // Publish dates are converted to UTC and shown in the Windows "Eastern Standard Time"
                // zone ("America/New_York" on Unix), which applies daylight saving even though the label says EST.
                var easternZone = TimeZoneInfo.FindSystemTimeZoneById(Environment.OSVersion.Platform == PlatformID.Unix ? "America/New_York" : "Eastern Standard Time");
                DateTime easternTime = TimeZoneInfo.ConvertTimeFromUtc(item.PublishDate.UtcDateTime, easternZone);

                string date = DateToString(easternTime) + " EST ";
                var listItem = new ListViewItem(date);
                listItem.SubItems.Add(item.Title.Text);
                lstHeadlines.Items.Add(listItem);
            }

            lstHeadlines.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            lstHeadlines.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
           
            ResizeListBox();
        }

        private void OnSymbolChanged()
        {
            this.lnkViewFull.Enabled = false;
            // Old indices would point into the previous feed, so they are reset before the new
            // feed arrives.
            lstHeadlines.ResetIndices();
            if (_data.Symbol.Length > 0)
            {
      
                // The lambda reads _data.Symbol when the thread runs, not when it is created.
                System.Threading.Thread thread = new System.Threading.Thread(() => GetNews(_data.Symbol));
                thread.Start();
            }
        }

        /// <summary>
        /// Method to handle click event of 'search' button and search for stock.
        /// Also updates the user currentStock.
        /// </summary>
        /// <param name="sender">Form element we need to access directly</param>
        /// <param name="e">EventArgs</param>
        private void Search(object sender, EventArgs e)
        {
            lstHeadlines.Items.Clear();
            lstHeadlines.ResetIndices();
            this.txtSummary.Clear();
            lnkViewFull.Enabled = false;

            // Empty input clears the list and summary but does not start a fetch.
            if(!txtSymbol.Text.Equals(""))
            {
                lstHeadlines.SetIsSearching(true);

                _data.Symbol = txtSymbol.Text;
                String upSymbol = _data.Symbol.ToUpper();
                MessageManager.SetWindowTitle(_data.Id, _data.FrameHandle, upSymbol + " Search Results");
                txtSymbol.SelectAll();
                OnSymbolChanged();
            }
        }

        /// <summary>
        /// Converts raw DateTimeOffset to string
        /// </summary>
        /// <param name="date">Raw DateTimeOffset from news feed</param>
        /// <returns></returns>
        private string DateToString(DateTimeOffset date)
        {
            string dateString = "";
            dateString += date.Month + "/";
            dateString += date.Day + "/";
            dateString += date.Year + " ";
            // Example: 3/5/2024 at 14:30 gives "3/5/2024 14:30:00" — month and day without
            // padding, then TimeOfDay in h:mm:ss.
            dateString += date.TimeOfDay;
            return dateString;
        }

        /// <summary>
        /// Indices outside the feed are ignored. An item with no links leaves both the summary and
        /// the link state untouched.
        /// </summary>
        public void SetArticleSummaryText(int index)
        {
            if (index >= 0 && _data.Feed != null)
            {
                if (index < _data.Feed.Items.Count())
                {
                    if (_data.Feed.Items.ElementAt(index).Links.Count > 0)
                    {
                        txtSummary.Text = "";
                        string summary = _data.Feed.Items.ElementAt(index).Summary.Text;
                        if (summary.Length > 0)
                        {
                            // Replaces "[at " with "[" in the summary text.
                            string trimString = "[at ";
                            if (summary.Contains(trimString))
                            {
                                summary = summary.Replace(trimString, "[");
                            }

                            txtSummary.Text = summary;
                        }
                        else
                        {
                            txtSummary.Text = "No Summary Provided";
                        }

                        if (_data.Feed.Items.ElementAt(index).Links.Count > 0)
                        {
                            lnkViewFull.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to handle link clicking in the news summary text.  Opens link in browser.
        /// </summary>
        /// <param name="sender">Form element we need to access directly</param>
        /// <param name="e">LinkClickedEventArgs</param>
        private void txtSummary_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            SendLinkToBrowser();
        }

        private void lnkViewFull_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SendLinkToBrowser();
        }

        /// <summary>
        /// Asks the host to open a new window of this addin.
        /// </summary>
        /// <param name="sender">Element to access directly</param>
        /// <param name="e">Event args</param>
        private void NewButton_Click(object sender, EventArgs e)
        {
            MessageManager.SendOpenWindowMessage(_data.Id, true, "Some Info");
        }

        private void NewsForm_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Method called when article url is clicked. This function sends a link
        /// to the user's default web browser
        /// </summary>
        public void SendLinkToBrowser()
        {
            int selected = lstHeadlines.GetSelectedIndexInListBox();
            if (selected > -1)
            {
                if (_data.Feed != null)
                {
                    if (selected < _data.Feed.Items.Count())
                    {
                        if (_data.Feed.Items.ElementAt(selected).Links.Count > 0)
                        {
                            // Only the first link of the item is opened.
                            Uri uriLink = _data.Feed.Items.ElementAt(selected).Links[0].Uri;
                            OpenWebLink(uriLink);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only absolute http or https URIs are passed to the shell; anything else, including null,
        /// is ignored.
        /// </summary>
        private static void OpenWebLink(Uri uriLink)
        {
            if (uriLink != null && uriLink.IsAbsoluteUri &&
                (uriLink.Scheme == Uri.UriSchemeHttp || uriLink.Scheme == Uri.UriSchemeHttps))
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    System.Diagnostics.Process.Start("xdg-open", uriLink.AbsoluteUri);
                }
                else
                {
                    System.Diagnostics.Process.Start(uriLink.AbsoluteUri);
                }
            }
        }

        /// <summary>
        /// Resizes the listbox whenever the form size changes to give user a better view of article titles.
        /// </summary>
        private void ResizeListBox()
        {
            if(lstHeadlines != null)
            {
                if (lstHeadlines.Columns.Count > 1)
                {
                    // A width of -2 makes the last column fill the remaining client width.
                    lstHeadlines.Columns[1].Width = -2;
                }
                lstHeadlines.Size = new Size(txtSummary.Size.Width, grpSummary.Top - txtSymbol.Bottom - 10);
            }
        }

        // Necessary because normally the OnSizeChanged event doesn't reliably happen when form is
        // resized.  It does one final size change event after you're done resizing, so its necessary to
        // track events with this override as well.
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ResizeListBox();
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            ResizeListBox();
        }

        private void txtSymbol_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (txtSymbol.Focused)
                {
                    Search(sender, e);
                   
                }
                else
                {
                    // Reached only when the box is not focused at key release, for example after
                    // focus moves away during the key press; this path opens the same link as
                    // SendLinkToBrowser.
                    int selected = lstHeadlines.GetSelectedIndexInListBox();
                    if (selected > -1)
                    {
                        if (_data.Feed != null)
                        {
                            if (selected < _data.Feed.Items.Count())
                            {
                                if (_data.Feed.Items.ElementAt(selected).Links.Count > 0)
                                {
                                    Uri uriLink = _data.Feed.Items.ElementAt(selected).Links[0].Uri;
                                    OpenWebLink(uriLink);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void NewsForm_Activated(object sender, EventArgs e)
        {
            OnFocused();
        }

        public void OnFocused()
        {
            MessageManager.FocusWindow(_data.Id, _data.FrameHandle);
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Always reports success to the host. Bad data leaves the defaults in place and starts no
        /// fetch.
        /// </summary>
        public virtual bool LoadLayoutData(string data)
        {
            if (_data.Load(data))
            {
                // The saved int is cast back to LinkerChannel unchecked.
                linkerButton.CurrentLink = (LinkerChannel)_data.LinkerChannel;

                txtSymbol.Text = _data.Symbol;
                lstHeadlines.Items.Clear();
                String upSymbol = _data.Symbol.ToUpper();
                MessageManager.SetWindowTitle(_data.Id, _data.FrameHandle, upSymbol + " Search Results");
                txtSymbol.SelectAll();
                OnSymbolChanged();
            }
            return true;
        }

        public virtual string GetLayoutData()
        {
            // The channel is read from the button at save time because the button can change it
            // without updating _data.
            _data.LinkerChannel = (int)linkerButton.CurrentLink;
            return _data.Save();
        }

        public virtual void ReceiveLinkerMessage(LinkerChannel channel, string symbol)
        {
            HandleLinkerMessage(channel, symbol);
        }

        public virtual IntPtr GetWindowHandle()
        {
            return this.Handle;
        }

        public virtual void OnThemeChange(Theme theme)
        {
        }

        public virtual void OnTextSizeChange(TextSize size)
        {
        }

        public virtual string GetActiveSymbol()
        {
            return _data.Symbol;
        }

        public virtual string PopulateTemplateDetails()
        {
            // NewsForm doesn't support templates, return empty string
            return "";
        }

        public virtual void LoadFromTemplate(string details)
        {
            // NewsForm doesn't support templates, do nothing
        }

        /// <summary>
        /// Handles response of a GetSymbolListsMessage. This addin does not request symbol lists, but the interface 
        /// requires this method. Do nothing.
        /// </summary>
        public virtual void OnSymbolListsResponse(List<string> symbolLists)
        {
            // intentionally do nothing
        }

        public virtual void OnSymbolsForSymbolListResponse(string listName, List<string> symbols)
        {
            // intentionally do nothing
        }
    }
}
