/*
 * Owner-drawn headline list whose selection, hover highlighting and key handling are done by hand
 * instead of by the base list. Mouse moves, clicks and Up/Down key-ups either set the hover index
 * or call ItemSelected, and both paths tell the owning NewsForm which row's summary to show; Enter
 * or a double-click asks the form to open that row's link. The drawing overrides read the same
 * indices to pick each row's colors. The form calls SetupListView before adding the list, and
 * ResetIndices when it replaces the rows, since the indices point into the old rows.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using AddinControls;
using EliteAddinHelper;

namespace NewsAddin
{
    public class ListViewExt : ListView
    {
        private const int WM_HSCROLL = 276;
        /// <summary>
        /// Each list keeps its own indices; its constructor and ResetIndices set them to -1,
        /// meaning "none".
        /// </summary>
        private int _prevHoveredIdx;
        private int _selectedIdx;
        private int _lastListViewItemToLoseFocus;
        private int _draggedItem;
        private bool _isSearching;

        private NewsForm _form;

        public ListViewExt() { }
        public ListViewExt(Form form) { }
        
        /// <summary>
        /// Only this constructor keeps the form and sets the indices to -1; ItemSelected,
        /// OnMouseMove, OnKeyUp and OnDoubleClick call back into that form.
        /// </summary>
        public ListViewExt(NewsForm form)
        {
            _form = form;
            _selectedIdx = -1;
            _prevHoveredIdx = -1;
            _lastListViewItemToLoseFocus = -1;
            _draggedItem = -1;
            _isSearching = false;
        }

        /// <summary>
        /// Makes the control a headerless, single-select, owner-drawn details list with a date
        /// column and a headline column, where one click activates a row.
        /// </summary>
        public void SetupListView()
        {
            this.DoubleBuffered = true;

            this.OwnerDraw = true;
            this.MultiSelect = false;
            this.Activation = ItemActivation.OneClick;
            this.Alignment = ListViewAlignment.Default;
            this.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            this.Cursor = Cursors.Arrow;
            this.FullRowSelect = true;
            this.HeaderStyle = ColumnHeaderStyle.None;
            this.LabelWrap = false;
            this.Location = new Point(13, 38);
            this.Name = "lstHeadlines";
            this.ShowGroups = false;
            this.TabIndex = 6;
            this.UseCompatibleStateImageBehavior = false;
            this.View = View.Details;

            this.ForeColor = Color.Black;
            this.BackColor = Color.White;

            var time = new ColumnHeader();
            var info = new ColumnHeader();
            time.Width = 100;
            // The headline column takes the client width left after a vertical scroll bar and the
            // date column, e.g. 600 - 17 - 100 = 483 pixels.
            info.Width = this.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - time.Width;
            this.Columns.Add(time);
            this.Columns.Add(info);
        }

        /// <summary>
        /// Starting a search only appends a "Searching..." row, so the caller clears the list
        /// first; ending it clears every row, placeholder included, before headlines are added.
        /// </summary>
        public void SetIsSearching(bool isSearching)
        {
            _isSearching = isSearching;

            if(_isSearching)
            {
                Items.Add("Searching...");
            }
            else
            {
                Items.Clear();
            }
        }

        /// <summary>
        /// _draggedItem is left as it is; OnMouseUp sets it back to -1.
        /// </summary>
        public void ResetIndices()
        {
            _selectedIdx = -1;
            _prevHoveredIdx = -1;
            _lastListViewItemToLoseFocus = -1;
        }

        private void ResetLVItemColors(ListViewItem item)
        {
            item.ForeColor = Color.Black;
            item.BackColor = Color.White;
        }

        /// <summary>
        /// With nothing selected it falls back to the last hovered row, so Enter and a double-click
        /// act on the hovered row and OnKeyUp can step from it.
        /// </summary>
        public int GetSelectedIndexInListBox()
        {
            int selectedIndex = -1;
            if (SelectedIndices.Count > 0)
            {
                selectedIndex = this.SelectedIndices[0];
            }
            else
            {
                selectedIndex = _prevHoveredIdx;
            }
            return selectedIndex;
        }

        /// <summary>
        /// Selecting the row that is already selected toggles it off; an index outside the list is ignored.
        /// </summary>
        private void ItemSelected(int selected)
        {
            if(selected >= 0 && selected < Items.Count)
            {
                if(selected == _selectedIdx)
                {
                    Items[selected].Selected = false;
                    _selectedIdx = -1;
                }
                else
                {
                    // The row losing the selection gets default colors and is recorded so
                    // OnDrawItem repaints it plainly once.
                    Items[selected].Selected = true;

                    if(_selectedIdx >= 0)
                    {
                        ResetLVItemColors(Items[_selectedIdx]);
                        _lastListViewItemToLoseFocus = _selectedIdx;
                    }

                    _selectedIdx = selected;
                    // Moving the hover index with the selection keeps GetSelectedIndexInListBox on
                    // this row once it is deselected.
                    _prevHoveredIdx = selected;

                    _form.SetArticleSummaryText(selected);
                }
            }
        }

        private int GetItemIndexFromCursorPoint()
        {
            int selected = -1;
            // Reads the current cursor position rather than an event's coordinates and gives -1
            // when no row is under it.
            Point point = this.PointToClient(Cursor.Position);
            ListViewItem item = this.GetItemAt(point.X, point.Y);
            if(item != null)
            {
                selected = item.Index;
            }
            return selected;
        }

        /// <summary>
        /// Message 256, the key-down that PreProcessMessage also checks, never reaches the base
        /// list, so rows move only through OnKeyUp.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg != 256)
                base.WndProc(ref m);
        }

        /// <summary>
        /// Mono's list moves the selection while it pre-processes a key-down, so Up and Down are
        /// kept from it too.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == 256 && ((Keys)(int)msg.WParam == Keys.Up || (Keys)(int)msg.WParam == Keys.Down))
                return false;
            return base.PreProcessMessage(ref msg);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (e.KeyCode == Keys.Up)
            {
                // The current row is deselected first so GetSelectedIndexInListBox falls back to
                // _prevHoveredIdx, which ItemSelected set to the same row; from row 3 this gives
                // ItemSelected(2).
                if(_selectedIdx >= 0)
                {
                    Items[_selectedIdx].Selected = false;
                }
                // Going above the first row gives -1 and going past the last row gives Count, both
                // of which ItemSelected ignores.
                ItemSelected(GetSelectedIndexInListBox() - 1);
            }
            else if(e.KeyCode == Keys.Down)
            {
                if (_selectedIdx >= 0)
                {
                    Items[_selectedIdx].Selected = false;
                }
                ItemSelected(GetSelectedIndexInListBox() + 1);

            }
            else if (e.KeyCode == Keys.Enter)
            {
                _form.SendLinkToBrowser();
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            _form.SendLinkToBrowser();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The row hovered at press time is where a drag starts; while it is non-negative
            // OnMouseMove keeps tracking hover even with a row selected.
            _draggedItem = _prevHoveredIdx;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if(_draggedItem >= 0)
            {
                // If the pointer ended on another row, the start row loses its selection before
                // the row under the cursor is selected; releasing over the selected row toggles it
                // off.
                if(_draggedItem != _prevHoveredIdx)
                {
                    this.Items[_draggedItem].Selected = false;
                }
                _draggedItem = -1;
            }
            int selected = GetItemIndexFromCursorPoint();
            ItemSelected(selected);
            
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if(this.Items.Count > 0)
            {
                int hovered = GetItemIndexFromCursorPoint();
                if(hovered >= 0)
                {
                    this.Cursor = Cursors.Arrow;
                    // Hover moves the highlight and the summary only when no row is selected or a
                    // drag is under way; otherwise the summary stays on the selected row.
                    if(_selectedIdx < 0 || _draggedItem >= 0)
                    {
                        if(_prevHoveredIdx != hovered)
                        {
                            if(_prevHoveredIdx >= 0)
                            {
                                // The row being left gets its default colors back.
                                ResetLVItemColors(Items[_prevHoveredIdx]);
                            }
                            _prevHoveredIdx = hovered;
                            _form.SetArticleSummaryText(hovered);
                        }
                    }
                    
                }
            }
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // Each cell takes its row's back color, which OnDrawItem has just set, and its text is
            // drawn black on black-text rows and white otherwise, from the cell's top-left corner.
            e.SubItem.BackColor = e.Item.BackColor;
            e.DrawBackground();

            Brush brush;
            if (e.Item.ForeColor == Color.Black)
            {
                brush = Brushes.Black;
            }
            else
            {
                brush = Brushes.White;

            }

            e.Graphics.DrawString(e.SubItem.Text, e.SubItem.Font, brush, e.SubItem.Bounds.Location);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // During a drag only the hovered row keeps a highlight; every other row gets default
            // colors and the rest of the method is skipped.
            if(_draggedItem >= 0 && e.ItemIndex != _prevHoveredIdx)
            {
                ResetLVItemColors(e.Item);
                return;
            }

            // The row that just lost the selection is reset once and the marker cleared.
            if (_lastListViewItemToLoseFocus == e.Item.Index)
            {
                ResetLVItemColors(e.Item);
                _lastListViewItemToLoseFocus = -1;
            }

            // Selected rows get white text on a dark background, the hovered row black text on a
            // light background, and the rest the list's own colors.
            if (e.Item.Selected)
            {
                e.Item.BackColor = Color.FromArgb(98, 47, 137);
                e.Item.ForeColor = Color.White;
            }
            else if(e.ItemIndex == _prevHoveredIdx)
            {
                e.Item.BackColor = Color.FromArgb(227, 219, 232);
                e.Item.ForeColor = Color.Black;
            }
            else
            {
                e.Item.ForeColor = this.ForeColor;
                e.Item.BackColor = this.BackColor;
            }
            
        }
    }
}
