namespace BUS_TICKETS
{
    partial class SetNumberOfSeat
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetNumberOfSeat));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_BeginNum = new System.Windows.Forms.TextBox();
            this.textBox_EndNum = new System.Windows.Forms.TextBox();
            this.btnReadTicketsNUm = new System.Windows.Forms.Button();
            this.btnLoadNumbers = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Начален номер:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Краен номер:";
            // 
            // textBox_BeginNum
            // 
            this.textBox_BeginNum.Location = new System.Drawing.Point(101, 38);
            this.textBox_BeginNum.MaxLength = 3;
            this.textBox_BeginNum.Name = "textBox_BeginNum";
            this.textBox_BeginNum.Size = new System.Drawing.Size(33, 20);
            this.textBox_BeginNum.TabIndex = 2;
            this.textBox_BeginNum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            this.textBox_BeginNum.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_BeginNum_Validating);
            // 
            // textBox_EndNum
            // 
            this.textBox_EndNum.Location = new System.Drawing.Point(101, 64);
            this.textBox_EndNum.Name = "textBox_EndNum";
            this.textBox_EndNum.Size = new System.Drawing.Size(33, 20);
            this.textBox_EndNum.TabIndex = 3;
            this.textBox_EndNum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox2_KeyPress);
            this.textBox_EndNum.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_EndNum_Validating);
            // 
            // btnReadTicketsNUm
            // 
            this.btnReadTicketsNUm.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReadTicketsNUm.ImageIndex = 1;
            this.btnReadTicketsNUm.ImageList = this.imageList1;
            this.btnReadTicketsNUm.Location = new System.Drawing.Point(181, 64);
            this.btnReadTicketsNUm.Name = "btnReadTicketsNUm";
            this.btnReadTicketsNUm.Size = new System.Drawing.Size(200, 50);
            this.btnReadTicketsNUm.TabIndex = 8;
            this.btnReadTicketsNUm.Text = "Прочитане на \r\nтекущите стойности";
            this.btnReadTicketsNUm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnReadTicketsNUm.UseVisualStyleBackColor = true;
            this.btnReadTicketsNUm.Click += new System.EventHandler(this.btnReadTicketsNUm_Click);
            // 
            // btnLoadNumbers
            // 
            this.btnLoadNumbers.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLoadNumbers.ImageIndex = 0;
            this.btnLoadNumbers.ImageList = this.imageList1;
            this.btnLoadNumbers.Location = new System.Drawing.Point(181, 8);
            this.btnLoadNumbers.Name = "btnLoadNumbers";
            this.btnLoadNumbers.Size = new System.Drawing.Size(200, 50);
            this.btnLoadNumbers.TabIndex = 7;
            this.btnLoadNumbers.Text = "Задаване на номерата \r\nна местата в автобуса";
            this.btnLoadNumbers.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnLoadNumbers.UseVisualStyleBackColor = true;
            this.btnLoadNumbers.Click += new System.EventHandler(this.btnLoadNumbers_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "WriteNum_64x32_New.bmp");
            this.imageList1.Images.SetKeyName(1, "ReadNum_64x32_New.bmp");
            // 
            // SetNumberOfSeat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 127);
            this.Controls.Add(this.btnReadTicketsNUm);
            this.Controls.Add(this.btnLoadNumbers);
            this.Controls.Add(this.textBox_EndNum);
            this.Controls.Add(this.textBox_BeginNum);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(410, 165);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(410, 165);
            this.Name = "SetNumberOfSeat";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Задаване на номера на места в автобуса";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_BeginNum;
        private System.Windows.Forms.TextBox textBox_EndNum;
        private System.Windows.Forms.Button btnReadTicketsNUm;
        private System.Windows.Forms.Button btnLoadNumbers;
        private System.Windows.Forms.ImageList imageList1;
    }
}
