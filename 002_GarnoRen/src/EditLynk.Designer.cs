using QuaneLio;

namespace GarnoRen
{
    partial class EditLynk
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            pbxIcon = new PictureBox();
            lblTitle = new Label();
            lblAddress = new Label();
            lblDescription = new Label();
            lblBrowser = new Label();
            lblTags = new Label();
            txbTitle = new TextBox();
            txbAddress = new TextBox();
            txbDescription = new TextBox();
            cbxBrowser = new ComboBox();
            chkFavourite = new CyvoLio();
            clbTags = new CheckedListBox();
            btnSearchPage = new RoButton();
            btnCheckPage = new RoButton();
            btnSave = new RoButton();
            btnCancel = new RoButton();
            SuspendLayout();
            // 
            // pbxIcon
            // 
            pbxIcon.Location = new Point(12, 14);
            pbxIcon.Name = "pbxIcon";
            pbxIcon.Size = new Size(32, 32);
            pbxIcon.SizeMode = PictureBoxSizeMode.Zoom;
            pbxIcon.TabStop = false;
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Location = new Point(56, 10);
            lblTitle.Name = "lblTitle";
            lblTitle.Text = "Title";
            // 
            // txbTitle
            // 
            txbTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txbTitle.Location = new Point(56, 28);
            txbTitle.Name = "txbTitle";
            txbTitle.Size = new Size(350, 23);
            txbTitle.TabIndex = 0;
            // 
            // lblAddress
            // 
            lblAddress.AutoSize = true;
            lblAddress.Location = new Point(12, 58);
            lblAddress.Name = "lblAddress";
            lblAddress.Text = "Address";
            // 
            // txbAddress
            // 
            txbAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txbAddress.Location = new Point(12, 76);
            txbAddress.Name = "txbAddress";
            txbAddress.Size = new Size(394, 23);
            txbAddress.TabIndex = 1;
            // 
            // lblDescription
            // 
            lblDescription.AutoSize = true;
            lblDescription.Location = new Point(12, 106);
            lblDescription.Name = "lblDescription";
            lblDescription.Text = "Description";
            // 
            // txbDescription
            // 
            txbDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txbDescription.Location = new Point(12, 124);
            txbDescription.Multiline = true;
            txbDescription.Name = "txbDescription";
            txbDescription.Size = new Size(394, 60);
            txbDescription.TabIndex = 2;
            // 
            // lblBrowser
            // 
            lblBrowser.AutoSize = true;
            lblBrowser.Location = new Point(12, 194);
            lblBrowser.Name = "lblBrowser";
            lblBrowser.Text = "Web browser";
            // 
            // cbxBrowser
            // 
            cbxBrowser.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxBrowser.Location = new Point(12, 212);
            cbxBrowser.Name = "cbxBrowser";
            cbxBrowser.Size = new Size(200, 23);
            cbxBrowser.TabIndex = 3;
            // 
            // chkFavourite
            // 
            chkFavourite.BorderWidth = 0;
            chkFavourite.CheckboxStyle = CyvoLio.CheckboxStyles.Square;
            chkFavourite.Location = new Point(230, 212);
            chkFavourite.Name = "chkFavourite";
            chkFavourite.Size = new Size(120, 24);
            chkFavourite.TabIndex = 4;
            chkFavourite.Text = "Favourite";
            // 
            // lblTags
            // 
            lblTags.AutoSize = true;
            lblTags.Location = new Point(12, 244);
            lblTags.Name = "lblTags";
            lblTags.Text = "Tags";
            // 
            // clbTags
            // 
            clbTags.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            clbTags.CheckOnClick = true;
            clbTags.Location = new Point(12, 262);
            clbTags.Name = "clbTags";
            clbTags.Size = new Size(394, 106);
            clbTags.TabIndex = 5;
            // 
            // btnSearchPage
            // 
            btnSearchPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnSearchPage.BackColor = Color.Azure;
            btnSearchPage.BorderColor = Color.DarkGray;
            btnSearchPage.BorderWidth = 2;
            btnSearchPage.CornerRadius = 8;
            btnSearchPage.FocussedBackColor = Color.Azure;
            btnSearchPage.FocussedBorderColor = Color.LimeGreen;
            btnSearchPage.FocussedBorderWidth = 2;
            btnSearchPage.ForeColor = Color.Black;
            btnSearchPage.Location = new Point(12, 378);
            btnSearchPage.MouseOverBackColor = Color.Azure;
            btnSearchPage.MouseOverBorderColor = Color.LimeGreen;
            btnSearchPage.MouseOverBorderWidth = 2;
            btnSearchPage.MouseOverForeColor = Color.Black;
            btnSearchPage.Name = "btnSearchPage";
            btnSearchPage.Size = new Size(150, 26);
            btnSearchPage.Style = RoButton.Styles.RoundCaps;
            btnSearchPage.TabIndex = 6;
            btnSearchPage.TemplateButton = null;
            btnSearchPage.Text = "Set as search provider";
            btnSearchPage.TextAlignHorizontal = RoButton.AlignmentH.Center;
            btnSearchPage.TextAlignVertical = RoButton.AlignmentV.Center;
            btnSearchPage.UseVisualStyleBackColor = false;
            btnSearchPage.Click += btnSearchPage_Click;
            // 
            // btnCheckPage
            // 
            btnCheckPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCheckPage.BackColor = Color.Azure;
            btnCheckPage.BorderColor = Color.DarkGray;
            btnCheckPage.BorderWidth = 2;
            btnCheckPage.CornerRadius = 8;
            btnCheckPage.FocussedBackColor = Color.Azure;
            btnCheckPage.FocussedBorderColor = Color.LimeGreen;
            btnCheckPage.FocussedBorderWidth = 2;
            btnCheckPage.ForeColor = Color.Black;
            btnCheckPage.Location = new Point(170, 378);
            btnCheckPage.MouseOverBackColor = Color.Azure;
            btnCheckPage.MouseOverBorderColor = Color.LimeGreen;
            btnCheckPage.MouseOverBorderWidth = 2;
            btnCheckPage.MouseOverForeColor = Color.Black;
            btnCheckPage.Name = "btnCheckPage";
            btnCheckPage.Size = new Size(90, 26);
            btnCheckPage.Style = RoButton.Styles.RoundCaps;
            btnCheckPage.TabIndex = 7;
            btnCheckPage.TemplateButton = btnSearchPage;
            btnCheckPage.Text = "Check page";
            btnCheckPage.TextAlignHorizontal = RoButton.AlignmentH.Center;
            btnCheckPage.TextAlignVertical = RoButton.AlignmentV.Center;
            btnCheckPage.UseVisualStyleBackColor = false;
            btnCheckPage.Click += btnCheckPage_Click;
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnSave.BackColor = Color.Azure;
            btnSave.BorderColor = Color.DarkGray;
            btnSave.BorderWidth = 2;
            btnSave.CornerRadius = 8;
            btnSave.FocussedBackColor = Color.Azure;
            btnSave.FocussedBorderColor = Color.LimeGreen;
            btnSave.FocussedBorderWidth = 2;
            btnSave.ForeColor = Color.Black;
            btnSave.Location = new Point(266, 378);
            btnSave.MouseOverBackColor = Color.Azure;
            btnSave.MouseOverBorderColor = Color.LimeGreen;
            btnSave.MouseOverBorderWidth = 2;
            btnSave.MouseOverForeColor = Color.Black;
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(65, 26);
            btnSave.Style = RoButton.Styles.RoundCaps;
            btnSave.TabIndex = 8;
            btnSave.TemplateButton = btnSearchPage;
            btnSave.Text = "Save";
            btnSave.TextAlignHorizontal = RoButton.AlignmentH.Center;
            btnSave.TextAlignVertical = RoButton.AlignmentV.Center;
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += btnSave_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCancel.BackColor = Color.Azure;
            btnCancel.BorderColor = Color.DarkGray;
            btnCancel.BorderWidth = 2;
            btnCancel.CornerRadius = 8;
            btnCancel.FocussedBackColor = Color.Azure;
            btnCancel.FocussedBorderColor = Color.LimeGreen;
            btnCancel.FocussedBorderWidth = 2;
            btnCancel.ForeColor = Color.Black;
            btnCancel.Location = new Point(341, 378);
            btnCancel.MouseOverBackColor = Color.Azure;
            btnCancel.MouseOverBorderColor = Color.LimeGreen;
            btnCancel.MouseOverBorderWidth = 2;
            btnCancel.MouseOverForeColor = Color.Black;
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(65, 26);
            btnCancel.Style = RoButton.Styles.RoundCaps;
            btnCancel.TabIndex = 9;
            btnCancel.TemplateButton = btnSearchPage;
            btnCancel.Text = "Cancel";
            btnCancel.TextAlignHorizontal = RoButton.AlignmentH.Center;
            btnCancel.TextAlignVertical = RoButton.AlignmentV.Center;
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += btnCancel_Click;
            // 
            // EditLynk
            // 
            AcceptButton = btnSave;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.WhiteSmoke;
            CancelButton = btnCancel;
            ClientSize = new Size(420, 416);
            Controls.Add(pbxIcon);
            Controls.Add(lblTitle);
            Controls.Add(lblAddress);
            Controls.Add(lblDescription);
            Controls.Add(lblBrowser);
            Controls.Add(lblTags);
            Controls.Add(txbTitle);
            Controls.Add(txbAddress);
            Controls.Add(txbDescription);
            Controls.Add(cbxBrowser);
            Controls.Add(chkFavourite);
            Controls.Add(clbTags);
            Controls.Add(btnSearchPage);
            Controls.Add(btnCheckPage);
            Controls.Add(btnSave);
            Controls.Add(btnCancel);
            Font = new Font("Microsoft Sans Serif", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EditLynk";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Edit bookmark";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private PictureBox pbxIcon;
        private Label lblTitle;
        private Label lblAddress;
        private Label lblDescription;
        private Label lblBrowser;
        private Label lblTags;
        private TextBox txbTitle;
        private TextBox txbAddress;
        private TextBox txbDescription;
        private ComboBox cbxBrowser;
        private CyvoLio chkFavourite;
        private CheckedListBox clbTags;
        private RoButton btnSearchPage;
        private RoButton btnCheckPage;
        private RoButton btnSave;
        private RoButton btnCancel;
    }
}
