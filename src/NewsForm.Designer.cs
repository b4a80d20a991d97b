namespace NewsAddin
{
    partial class NewsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox txtSymbol;
        private AddinControls.ThemedButton SearchButton;
        private AddinControls.LinkerButton linkerButton;
        private System.Windows.Forms.GroupBox grpSummary;
        private System.Windows.Forms.RichTextBox txtSummary;
        private ListViewExt lstHeadlines;
        private System.Windows.Forms.LinkLabel lnkViewFull;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSymbol = new System.Windows.Forms.TextBox();
            this.linkerButton = new AddinControls.LinkerButton();
            this.SearchButton = new AddinControls.ThemedButton();
            this.grpSummary = new System.Windows.Forms.GroupBox();
            this.lnkViewFull = new System.Windows.Forms.LinkLabel();
            this.txtSummary = new System.Windows.Forms.RichTextBox();
            this.grpSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSymbol
            // 
            this.txtSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSymbol.Location = new System.Drawing.Point(12, 12);
            this.txtSymbol.Name = "txtSymbol";
            this.txtSymbol.Size = new System.Drawing.Size(507, 20);
            this.txtSymbol.TabIndex = 0;
            this.txtSymbol.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtSymbol_KeyUp);
            // 
            // linkerButton
            // 
            this.linkerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkerButton.Location = new System.Drawing.Point(587, 12);
            this.linkerButton.Name = "linkerButton";
            this.linkerButton.Size = new System.Drawing.Size(113, 20);
            this.linkerButton.TabIndex = 2;
            this.linkerButton.Text = "Linker Off";
            this.linkerButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkerButton.UseVisualStyleBackColor = true;
            // 
            // SearchButton
            // 
            this.SearchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SearchButton.Location = new System.Drawing.Point(525, 12);
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.Size = new System.Drawing.Size(56, 20);
            this.SearchButton.TabIndex = 1;
            this.SearchButton.Text = "Search";
            this.SearchButton.Click += new System.EventHandler(this.Search);
            // 
            // grpSummary
            // 
            this.grpSummary.Controls.Add(this.lnkViewFull);
            this.grpSummary.Controls.Add(this.txtSummary);
            this.grpSummary.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grpSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpSummary.Location = new System.Drawing.Point(0, 284);
            this.grpSummary.Name = "grpSummary";
            this.grpSummary.Size = new System.Drawing.Size(712, 117);
            this.grpSummary.TabIndex = 5;
            this.grpSummary.TabStop = false;
            this.grpSummary.Text = "Article Summary";
            // 
            // lnkViewFull
            // 
            this.lnkViewFull.AutoSize = true;
            this.lnkViewFull.LinkColor = System.Drawing.Color.FromArgb(0, 100, 137);
            this.lnkViewFull.Location = new System.Drawing.Point(10, 101);
            this.lnkViewFull.Name = "lnkViewFull";
            this.lnkViewFull.Size = new System.Drawing.Size(81, 13);
            this.lnkViewFull.TabIndex = 6;
            this.lnkViewFull.TabStop = true;
            this.lnkViewFull.Text = "View Full Article";
            this.lnkViewFull.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkViewFull_LinkClicked);
            // 
            // txtSummary
            // 
            this.txtSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSummary.BackColor = System.Drawing.SystemColors.Window;
            this.txtSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSummary.Location = new System.Drawing.Point(12, 19);
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.ReadOnly = true;
            this.txtSummary.Size = new System.Drawing.Size(688, 81);
            this.txtSummary.TabIndex = 5;
            this.txtSummary.Text = "";
            this.txtSummary.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.txtSummary_LinkClicked);
            // 
            // NewsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(712, 401);
            this.Controls.Add(this.grpSummary);
            this.Controls.Add(this.linkerButton);
            this.Controls.Add(this.txtSymbol);
            this.Controls.Add(this.SearchButton);
            this.Name = "NewsForm";
            this.Text = "NewsForm";
            this.Activated += new System.EventHandler(this.NewsForm_Activated);
            this.Load += new System.EventHandler(this.NewsForm_Load);
            this.grpSummary.ResumeLayout(false);
            this.grpSummary.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
