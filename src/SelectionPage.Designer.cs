namespace Dorrevia.ServoBackup
{
    partial class SelectionPage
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.deviceSelection = new Dorrevia.Toolbox.DeviceBackup.DeviceSelection();
            this.lbl_StepDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // deviceSelection
            // 
            this.deviceSelection.Location = new System.Drawing.Point(0, 59);
            this.deviceSelection.Name = "deviceSelection";
            this.deviceSelection.Size = new System.Drawing.Size(654, 324);
            this.deviceSelection.TabIndex = 0;
            // 
            // lbl_StepDescription
            // 
            this.lbl_StepDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_StepDescription.Location = new System.Drawing.Point(157, 0);
            this.lbl_StepDescription.Name = "lbl_StepDescription";
            this.lbl_StepDescription.Size = new System.Drawing.Size(340, 59);
            this.lbl_StepDescription.TabIndex = 1;
            this.lbl_StepDescription.Text = "label1";
            this.lbl_StepDescription.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // SelectionPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl_StepDescription);
            this.Controls.Add(this.deviceSelection);
            this.Name = "SelectionPage";
            this.Size = new System.Drawing.Size(654, 384);
            this.ResumeLayout(false);
        }

        #endregion

        private Dorrevia.Toolbox.DeviceBackup.DeviceSelection deviceSelection;
        private System.Windows.Forms.Label lbl_StepDescription;
    }
}
