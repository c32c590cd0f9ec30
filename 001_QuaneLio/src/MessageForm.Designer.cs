namespace QuaneLio
{
    partial class MessageForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Drawing.Drawing2D.GraphicsPath graphicsPath1 = new System.Drawing.Drawing2D.GraphicsPath();
            txbMessage = new RichTextBox();
            btn3 = new RoButton();
            btn1 = new RoButton();
            btn2 = new RoButton();
            btnCopy = new Button();
            tmrTimeout = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // txbMessage
            // 
            txbMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txbMessage.BackColor = Color.WhiteSmoke;
            txbMessage.BorderStyle = BorderStyle.None;
            txbMessage.Location = new Point(4, 27);
            txbMessage.Name = "txbMessage";
            txbMessage.ReadOnly = true;
            txbMessage.Size = new Size(192, 22);
            txbMessage.TabIndex = 13;
            txbMessage.Text = "";
            txbMessage.LinkClicked += txbMessage_LinkClicked;
            // 
            // btn3
            // 
            btn3.Anchor = AnchorStyles.Bottom;
            btn3.AutoSize = true;
            btn3.AutoSizeFont = false;
            btn3.BackColor = Color.Azure;
            btn3.BackgroundImageLayout = ImageLayout.Zoom;
            btn3.BackImageScale = 100F;
            btn3.BorderColor = Color.DarkGray;
            btn3.BorderWidth = 2;
            btn3.CornerRadius = 8;
            btn3.FocussedBackColor = Color.Azure;
            btn3.FocussedBorderColor = Color.LimeGreen;
            btn3.FocussedBorderWidth = 2;
            btn3.Font = new Font("Microsoft Sans Serif", 8.25F);
            btn3.ForeColor = Color.Black;
            btn3.ImageOffset = new Point(0, 0);
            btn3.Location = new Point(136, 51);
            btn3.MinimumSize = new Size(60, 22);
            btn3.MouseOverBackColor = Color.Azure;
            btn3.MouseOverBorderColor = Color.LimeGreen;
            btn3.MouseOverBorderWidth = 2;
            btn3.MouseOverForeColor = Color.Black;
            btn3.Name = "btn3";
            btn3.Size = new Size(60, 23);
            btn3.Style = RoButton.Styles.RoundCaps;
            btn3.TabIndex = 12;
            btn3.TemplateButton = btn1;
            btn3.Text = "Yes";
            btn3.TextAlignHorizontal = RoButton.AlignmentH.Center;
            btn3.TextAlignVertical = RoButton.AlignmentV.Center;
            btn3.TextOffset = new Point(0, 0);
            btn3.Transparency = 255;
            btn3.UseGlobalProperties = false;
            btn3.UseVisualStyleBackColor = false;
            btn3.Visible = false;
            btn3.Click += Btn3Click;
            // 
            // btn1
            // 
            btn1.Anchor = AnchorStyles.Bottom;
            btn1.AutoSize = true;
            btn1.AutoSizeFont = false;
            btn1.BackColor = Color.Azure;
            btn1.BackgroundImageLayout = ImageLayout.Zoom;
            btn1.BackImageScale = 100F;
            btn1.BorderColor = Color.DarkGray;
            btn1.BorderWidth = 2;
            btn1.CornerRadius = 8;
            btn1.FocussedBackColor = Color.Azure;
            btn1.FocussedBorderColor = Color.LimeGreen;
            btn1.FocussedBorderWidth = 2;
            btn1.Font = new Font("Microsoft Sans Serif", 8.25F);
            btn1.ForeColor = Color.Black;
            btn1.ImageOffset = new Point(0, 0);
            btn1.Location = new Point(3, 51);
            btn1.MinimumSize = new Size(60, 22);
            btn1.MouseOverBackColor = Color.Azure;
            btn1.MouseOverBorderColor = Color.LimeGreen;
            btn1.MouseOverBorderWidth = 2;
            btn1.MouseOverForeColor = Color.Black;
            btn1.Name = "btn1";
            btn1.Size = new Size(60, 23);
            btn1.Style = RoButton.Styles.RoundCaps;
            btn1.TabIndex = 10;
            btn1.TemplateButton = null;
            btn1.Text = "Cancel";
            btn1.TextAlignHorizontal = RoButton.AlignmentH.Center;
            btn1.TextAlignVertical = RoButton.AlignmentV.Center;
            btn1.TextOffset = new Point(0, 0);
            btn1.Transparency = 255;
            btn1.UseGlobalProperties = false;
            btn1.UseVisualStyleBackColor = false;
            btn1.Click += Btn1Click;
            // 
            // btn2
            // 
            btn2.Anchor = AnchorStyles.Bottom;
            btn2.AutoSize = true;
            btn2.AutoSizeFont = false;
            btn2.BackColor = Color.Azure;
            btn2.BackgroundImageLayout = ImageLayout.Zoom;
            btn2.BackImageScale = 100F;
            btn2.BorderColor = Color.DarkGray;
            btn2.BorderWidth = 2;
            btn2.CornerRadius = 8;
            btn2.FocussedBackColor = Color.Azure;
            btn2.FocussedBorderColor = Color.LimeGreen;
            btn2.FocussedBorderWidth = 2;
            btn2.Font = new Font("Microsoft Sans Serif", 8.25F);
            btn2.ForeColor = Color.Black;
            btn2.ImageOffset = new Point(0, 0);
            btn2.Location = new Point(69, 51);
            btn2.MinimumSize = new Size(60, 22);
            btn2.MouseOverBackColor = Color.Azure;
            btn2.MouseOverBorderColor = Color.LimeGreen;
            btn2.MouseOverBorderWidth = 2;
            btn2.MouseOverForeColor = Color.Black;
            btn2.Name = "btn2";
            btn2.Size = new Size(60, 23);
            btn2.Style = RoButton.Styles.RoundCaps;
            btn2.TabIndex = 11;
            btn2.TemplateButton = btn1;
            btn2.Text = "OK";
            btn2.TextAlignHorizontal = RoButton.AlignmentH.Center;
            btn2.TextAlignVertical = RoButton.AlignmentV.Center;
            btn2.TextOffset = new Point(0, 0);
            btn2.Transparency = 255;
            btn2.UseGlobalProperties = false;
            btn2.UseVisualStyleBackColor = false;
            btn2.Visible = false;
            btn2.Click += Btn2Click;
            // 
            // btnCopy
            // 
            btnCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCopy.BackgroundImageLayout = ImageLayout.Zoom;
            btnCopy.Cursor = Cursors.Hand;
            btnCopy.FlatAppearance.BorderSize = 0;
            btnCopy.FlatStyle = FlatStyle.Flat;
            btnCopy.Location = new Point(5, 59);
            btnCopy.Margin = new Padding(0);
            btnCopy.Name = "btnCopy";
            btnCopy.Size = new Size(16, 16);
            btnCopy.TabIndex = 9;
            btnCopy.UseVisualStyleBackColor = true;
            btnCopy.Click += btnCopy_Click;
            // 
            // tmrTimeout
            // 
            tmrTimeout.Interval = 2000;
            tmrTimeout.Tick += tmrTimeout_Tick;
            // 
            // MessageForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.WhiteSmoke;
            ClientSize = new Size(200, 80);
            CollapsedHeight = 20;
            ControlBox = false;
            Controls.Add(txbMessage);
            Controls.Add(btn3);
            Controls.Add(btn2);
            Controls.Add(btn1);
            Controls.Add(btnCopy);
            Cursor = Cursors.Hand;
            DoubleBuffered = true;
            Font = new Font("Microsoft Sans Serif", 9F);
            ForeColor = Color.Black;
            graphicsPath1.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            GraphPath = graphicsPath1;
            MainCanvasRectangle = new Rectangle(2, 20, 196, 58);
            MaximizeBox = false;
            MaximumSize = new Size(900, 600);
            MinimizeBox = false;
            MinimumSize = new Size(200, 80);
            Name = "MessageForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = " ";
            TitlebarBackgroundColor = Color.FromArgb(200, 225, 230);
            TitlebarHeight = 20;
            TitlebarText = "";
            TopMost = true;
            Load += JmMessageLoad;
            Shown += MessageForm_Shown;
            MouseEnter += MessageForm_MouseEnter;
            MouseLeave += MessageForm_MouseLeave;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private RoButton btn1;
        private RoButton btn2;
        private Button btnCopy;
        private RoButton btn3;
        private System.Windows.Forms.Timer tmrTimeout;
        private RichTextBox txbMessage;
    }
}
