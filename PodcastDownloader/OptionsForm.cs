/*
 * Shows the properties of any object in a PropertyGrid that fills the dialog, above a bottom panel
 * holding a Close button. The grid edits the passed object in place, and Close ends the dialog
 * with DialogResult.Cancel.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PodcastDownloader
{
    public class OptionsForm : Form
    {
        private IContainer components;
        private Panel _optionsPanel;
        private PropertyGrid _optionsGrid;
        private Panel _buttonPanel;
        private Button _closeButton;

        public OptionsForm(object options)
        {
            InitializeComponent();
            _optionsGrid.SelectedObject = options;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._optionsPanel = new System.Windows.Forms.Panel();
            this._buttonPanel = new System.Windows.Forms.Panel();

            this._optionsGrid = new System.Windows.Forms.PropertyGrid();
            this._closeButton = new System.Windows.Forms.Button();
            this._optionsPanel.SuspendLayout();
            this._buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _optionsPanel
            // 
            this._optionsPanel.Controls.Add(this._optionsGrid);
            this._optionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._optionsPanel.Location = new System.Drawing.Point(0, 0);
            this._optionsPanel.Name = "_optionsPanel";
            this._optionsPanel.Size = new System.Drawing.Size(369, 262);
            this._optionsPanel.TabIndex = 0;
            // 
            // _buttonPanel
            // 
            this._buttonPanel.Controls.Add(this._closeButton);
            this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonPanel.Location = new System.Drawing.Point(0, 233);
            this._buttonPanel.Name = "_buttonPanel";
            this._buttonPanel.Size = new System.Drawing.Size(369, 29);
            this._buttonPanel.TabIndex = 1;
            // 
            // _optionsGrid
            // 
            this._optionsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._optionsGrid.Location = new System.Drawing.Point(0, 0);
            this._optionsGrid.Name = "_optionsGrid";
            this._optionsGrid.Size = new System.Drawing.Size(369, 262);
            this._optionsGrid.TabIndex = 0;
            // 
            // _closeButton
            // 
            this._closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._closeButton.Location = new System.Drawing.Point(291, 3);
            this._closeButton.Name = "_closeButton";
            this._closeButton.Size = new System.Drawing.Size(75, 23);
            this._closeButton.TabIndex = 0;
            this._closeButton.Text = "Close";
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // OptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(369, 262);
            this.Controls.Add(this._optionsPanel);
            this.Controls.Add(this._buttonPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.Text = "Options";
            this._optionsPanel.ResumeLayout(false);
            this._buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
