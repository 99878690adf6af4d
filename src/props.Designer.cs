namespace WinFormsApp1
{
    partial class props
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            propertyGrid1 = new PropertyGrid();
            ok = new Button();
            cancel = new Button();
            SuspendLayout();
            // 
            // propertyGrid1
            // 
            propertyGrid1.Location = new Point(12, 18);
            propertyGrid1.Name = "propertyGrid1";
            propertyGrid1.Size = new Size(870, 391);
            propertyGrid1.TabIndex = 0;
            // 
            // ok
            // 
            ok.Location = new Point(807, 415);
            ok.Name = "ok";
            ok.Size = new Size(75, 23);
            ok.TabIndex = 1;
            ok.Text = "OK";
            ok.UseVisualStyleBackColor = true;
            // 
            // cancel
            // 
            cancel.Location = new Point(695, 415);
            cancel.Name = "cancel";
            cancel.Size = new Size(75, 23);
            cancel.TabIndex = 2;
            cancel.Text = "Cancel";
            cancel.UseVisualStyleBackColor = true;
            // 
            // props
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(cancel);
            Controls.Add(ok);
            Controls.Add(propertyGrid1);
            Name = "props";
            Size = new Size(927, 452);
            ResumeLayout(false);
        }

        #endregion

        private PropertyGrid propertyGrid1;
        private Button ok;
        private Button cancel;
    }
}
