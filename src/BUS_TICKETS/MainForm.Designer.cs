namespace BUS_TICKETS
{
    partial class MainForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxRoutes = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxVAT = new System.Windows.Forms.ComboBox();
            this.checkBoxSetDateTime = new System.Windows.Forms.CheckBox();
            this.checkBoxDateInRegMode = new System.Windows.Forms.CheckBox();
            this.checkBoxPrintSector = new System.Windows.Forms.CheckBox();
            this.checkBoxPrintBaggageReceipt = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoTotal = new System.Windows.Forms.CheckBox();
            this.btnWriteRoutes = new System.Windows.Forms.Button();
            this.btnDeleteRoutes = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxDiscounts = new System.Windows.Forms.TextBox();
            this.checkBoxAllowDiscounts = new System.Windows.Forms.CheckBox();
            this.btnWriteDiscounts = new System.Windows.Forms.Button();
            this.btnReadFreeText = new System.Windows.Forms.Button();
            this.textBoxFreeText = new System.Windows.Forms.TextBox();
            this.btnNumberOfSeat = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Маршрути (ID;от;до;цена;баркод;вид цена;с час;час):";
            // 
            // textBoxRoutes
            // 
            this.textBoxRoutes.Multiline = true;
            this.textBoxRoutes.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxRoutes.WordWrap = false;
            this.textBoxRoutes.Location = new System.Drawing.Point(11, 25);
            this.textBoxRoutes.Name = "textBoxRoutes";
            this.textBoxRoutes.Size = new System.Drawing.Size(577, 100);
            this.textBoxRoutes.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 134);
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.Text = "ДДС група:";
            // 
            // comboBoxVAT
            // 
            this.comboBoxVAT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVAT.FormattingEnabled = true;
            this.comboBoxVAT.Items.AddRange(new object[] {
            "А",
            "Б",
            "В",
            "Г",
            "Д",
            "Е",
            "Ж",
            "З"});
            this.comboBoxVAT.Location = new System.Drawing.Point(75, 131);
            this.comboBoxVAT.Name = "comboBoxVAT";
            this.comboBoxVAT.Size = new System.Drawing.Size(40, 21);
            this.comboBoxVAT.TabIndex = 3;
            // 
            // checkBoxSetDateTime
            // 
            this.checkBoxSetDateTime.AutoSize = true;
            this.checkBoxSetDateTime.Location = new System.Drawing.Point(130, 133);
            this.checkBoxSetDateTime.Name = "checkBoxSetDateTime";
            this.checkBoxSetDateTime.TabIndex = 4;
            this.checkBoxSetDateTime.Text = "Сверяване на часовника";
            this.checkBoxSetDateTime.UseVisualStyleBackColor = true;
            // 
            // checkBoxDateInRegMode
            // 
            this.checkBoxDateInRegMode.AutoSize = true;
            this.checkBoxDateInRegMode.Location = new System.Drawing.Point(310, 133);
            this.checkBoxDateInRegMode.Name = "checkBoxDateInRegMode";
            this.checkBoxDateInRegMode.TabIndex = 5;
            this.checkBoxDateInRegMode.Text = "Дата в режим регистрация";
            this.checkBoxDateInRegMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxPrintSector
            // 
            this.checkBoxPrintSector.AutoSize = true;
            this.checkBoxPrintSector.Location = new System.Drawing.Point(11, 158);
            this.checkBoxPrintSector.Name = "checkBoxPrintSector";
            this.checkBoxPrintSector.TabIndex = 6;
            this.checkBoxPrintSector.Text = "Печат на сектор";
            this.checkBoxPrintSector.UseVisualStyleBackColor = true;
            // 
            // checkBoxPrintBaggageReceipt
            // 
            this.checkBoxPrintBaggageReceipt.AutoSize = true;
            this.checkBoxPrintBaggageReceipt.Location = new System.Drawing.Point(130, 158);
            this.checkBoxPrintBaggageReceipt.Name = "checkBoxPrintBaggageReceipt";
            this.checkBoxPrintBaggageReceipt.TabIndex = 7;
            this.checkBoxPrintBaggageReceipt.Text = "Печат на багажна бележка";
            this.checkBoxPrintBaggageReceipt.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoTotal
            // 
            this.checkBoxAutoTotal.AutoSize = true;
            this.checkBoxAutoTotal.Location = new System.Drawing.Point(310, 158);
            this.checkBoxAutoTotal.Name = "checkBoxAutoTotal";
            this.checkBoxAutoTotal.TabIndex = 8;
            this.checkBoxAutoTotal.Text = "Автоматично приключване";
            this.checkBoxAutoTotal.UseVisualStyleBackColor = true;
            // 
            // btnWriteRoutes
            // 
            this.btnWriteRoutes.Location = new System.Drawing.Point(11, 183);
            this.btnWriteRoutes.Name = "btnWriteRoutes";
            this.btnWriteRoutes.Size = new System.Drawing.Size(200, 30);
            this.btnWriteRoutes.TabIndex = 9;
            this.btnWriteRoutes.Text = "Запис на маршрутите";
            this.btnWriteRoutes.UseVisualStyleBackColor = true;
            this.btnWriteRoutes.Click += new System.EventHandler(this.btnWriteRoutes_Click);
            // 
            // btnDeleteRoutes
            // 
            this.btnDeleteRoutes.Location = new System.Drawing.Point(217, 183);
            this.btnDeleteRoutes.Name = "btnDeleteRoutes";
            this.btnDeleteRoutes.Size = new System.Drawing.Size(200, 30);
            this.btnDeleteRoutes.TabIndex = 10;
            this.btnDeleteRoutes.Text = "Изтриване на маршрутите";
            this.btnDeleteRoutes.UseVisualStyleBackColor = true;
            this.btnDeleteRoutes.Click += new System.EventHandler(this.btnDeleteRoutes_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 225);
            this.label3.Name = "label3";
            this.label3.TabIndex = 11;
            this.label3.Text = "Отстъпки (ID;име;процент):";
            // 
            // textBoxDiscounts
            // 
            this.textBoxDiscounts.Multiline = true;
            this.textBoxDiscounts.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxDiscounts.WordWrap = false;
            this.textBoxDiscounts.Location = new System.Drawing.Point(11, 241);
            this.textBoxDiscounts.Name = "textBoxDiscounts";
            this.textBoxDiscounts.Size = new System.Drawing.Size(577, 70);
            this.textBoxDiscounts.TabIndex = 12;
            // 
            // checkBoxAllowDiscounts
            // 
            this.checkBoxAllowDiscounts.AutoSize = true;
            this.checkBoxAllowDiscounts.Location = new System.Drawing.Point(11, 320);
            this.checkBoxAllowDiscounts.Name = "checkBoxAllowDiscounts";
            this.checkBoxAllowDiscounts.TabIndex = 13;
            this.checkBoxAllowDiscounts.Text = "Разрешаване на отстъпките";
            this.checkBoxAllowDiscounts.UseVisualStyleBackColor = true;
            // 
            // btnWriteDiscounts
            // 
            this.btnWriteDiscounts.Location = new System.Drawing.Point(217, 315);
            this.btnWriteDiscounts.Name = "btnWriteDiscounts";
            this.btnWriteDiscounts.Size = new System.Drawing.Size(200, 30);
            this.btnWriteDiscounts.TabIndex = 14;
            this.btnWriteDiscounts.Text = "Запис на отстъпките";
            this.btnWriteDiscounts.UseVisualStyleBackColor = true;
            this.btnWriteDiscounts.Click += new System.EventHandler(this.btnWriteDiscounts_Click);
            // 
            // btnReadFreeText
            // 
            this.btnReadFreeText.Location = new System.Drawing.Point(11, 357);
            this.btnReadFreeText.Name = "btnReadFreeText";
            this.btnReadFreeText.Size = new System.Drawing.Size(200, 30);
            this.btnReadFreeText.TabIndex = 15;
            this.btnReadFreeText.Text = "Прочитане на заглавието";
            this.btnReadFreeText.UseVisualStyleBackColor = true;
            this.btnReadFreeText.Click += new System.EventHandler(this.btnReadFreeText_Click);
            // 
            // textBoxFreeText
            // 
            this.textBoxFreeText.Multiline = true;
            this.textBoxFreeText.ReadOnly = true;
            this.textBoxFreeText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxFreeText.Location = new System.Drawing.Point(217, 357);
            this.textBoxFreeText.Name = "textBoxFreeText";
            this.textBoxFreeText.Size = new System.Drawing.Size(371, 100);
            this.textBoxFreeText.TabIndex = 16;
            // 
            // btnNumberOfSeat
            // 
            this.btnNumberOfSeat.Location = new System.Drawing.Point(11, 394);
            this.btnNumberOfSeat.Name = "btnNumberOfSeat";
            this.btnNumberOfSeat.Size = new System.Drawing.Size(200, 30);
            this.btnNumberOfSeat.TabIndex = 17;
            this.btnNumberOfSeat.Text = "Номера на местата";
            this.btnNumberOfSeat.UseVisualStyleBackColor = true;
            this.btnNumberOfSeat.Click += new System.EventHandler(this.btnNumberOfSeat_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 470);
            this.Controls.Add(this.btnNumberOfSeat);
            this.Controls.Add(this.textBoxFreeText);
            this.Controls.Add(this.btnReadFreeText);
            this.Controls.Add(this.btnWriteDiscounts);
            this.Controls.Add(this.checkBoxAllowDiscounts);
            this.Controls.Add(this.textBoxDiscounts);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnDeleteRoutes);
            this.Controls.Add(this.btnWriteRoutes);
            this.Controls.Add(this.checkBoxAutoTotal);
            this.Controls.Add(this.checkBoxPrintBaggageReceipt);
            this.Controls.Add(this.checkBoxPrintSector);
            this.Controls.Add(this.checkBoxDateInRegMode);
            this.Controls.Add(this.checkBoxSetDateTime);
            this.Controls.Add(this.comboBoxVAT);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxRoutes);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Автобусни билети";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxRoutes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxVAT;
        private System.Windows.Forms.CheckBox checkBoxSetDateTime;
        private System.Windows.Forms.CheckBox checkBoxDateInRegMode;
        private System.Windows.Forms.CheckBox checkBoxPrintSector;
        private System.Windows.Forms.CheckBox checkBoxPrintBaggageReceipt;
        private System.Windows.Forms.CheckBox checkBoxAutoTotal;
        private System.Windows.Forms.Button btnWriteRoutes;
        private System.Windows.Forms.Button btnDeleteRoutes;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxDiscounts;
        private System.Windows.Forms.CheckBox checkBoxAllowDiscounts;
        private System.Windows.Forms.Button btnWriteDiscounts;
        private System.Windows.Forms.Button btnReadFreeText;
        private System.Windows.Forms.TextBox textBoxFreeText;
        private System.Windows.Forms.Button btnNumberOfSeat;
    }
}
