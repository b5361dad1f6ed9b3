using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using UnnamedPodcastLibrary;

namespace PodcastDownloader
{
    partial class MainForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this._tabControl = new System.Windows.Forms.TabControl();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._feedGrid = new System.Windows.Forms.DataGridView();
            this._episodeGrid = new System.Windows.Forms.DataGridView();
            this._episodeGridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._downloadEpisodeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._logTabPage = new System.Windows.Forms.TabPage();
            this._logGrid = new System.Windows.Forms.DataGridView();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._overallProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._nextFeedUpdateStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._downloadStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._syncStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._downloadProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._currentDownloadStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._cancelDownloadButton = new System.Windows.Forms.ToolStripSplitButton();
            this._menuStrip = new System.Windows.Forms.MenuStrip();
            this.podcastsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.syncToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._addPodcastMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._addPodcastFromClipboardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._importFromOpmlMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportSubscriptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this._syncTab = new System.Windows.Forms.TabPage();
            this._syncGrid = new System.Windows.Forms.DataGridView();
            this._downloadTab = new System.Windows.Forms.TabPage();
            this._downloadGrid = new System.Windows.Forms.DataGridView();
            this._podcastsTabPage = new System.Windows.Forms.TabPage();
            this._downloadStatusStrip = new System.Windows.Forms.StatusStrip();
            this._syncStatusStrip = new System.Windows.Forms.StatusStrip();
            this._syncProgressLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._syncProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._syncStatusStripHideButton = new System.Windows.Forms.ToolStripStatusLabel();
            this._tabControl.SuspendLayout();
            this._syncTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._syncGrid)).BeginInit();
            this._downloadTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._downloadGrid)).BeginInit();
            this._podcastsTabPage.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._feedGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._episodeGrid)).BeginInit();
            this._episodeGridContextMenu.SuspendLayout();
            this._logTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._logGrid)).BeginInit();
            this._statusStrip.SuspendLayout();
            this._menuStrip.SuspendLayout();
            this._downloadStatusStrip.SuspendLayout();
            this._syncStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._syncTab);
            this._tabControl.Controls.Add(this._downloadTab);
            this._tabControl.Controls.Add(this._podcastsTabPage);
            this._tabControl.Controls.Add(this._logTabPage);
            this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabControl.Location = new System.Drawing.Point(0, 24);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(675, 320);
            this._tabControl.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._feedGrid);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._episodeGrid);
            this.splitContainer1.Size = new System.Drawing.Size(910, 288);
            this.splitContainer1.SplitterDistance = 302;
            this.splitContainer1.TabIndex = 0;
            // 
            // _feedGrid
            // 
            this._feedGrid.AllowUserToAddRows = false;
            this._feedGrid.AllowUserToDeleteRows = false;
            this._feedGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._feedGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._feedGrid.Location = new System.Drawing.Point(0, 0);
            this._feedGrid.Name = "_feedGrid";
            this._feedGrid.ReadOnly = true;
            this._feedGrid.Size = new System.Drawing.Size(302, 288);
            this._feedGrid.TabIndex = 0;
            this._feedGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this._feedGrid_DataBindingComplete);
            // 
            // _episodeGrid
            // 
            this._episodeGrid.AllowUserToAddRows = false;
            this._episodeGrid.AllowUserToDeleteRows = false;
            this._episodeGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._episodeGrid.ContextMenuStrip = this._episodeGridContextMenu;
            this._episodeGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._episodeGrid.Location = new System.Drawing.Point(0, 0);
            this._episodeGrid.Name = "_episodeGrid";
            this._episodeGrid.ReadOnly = true;
            this._episodeGrid.Size = new System.Drawing.Size(604, 288);
            this._episodeGrid.TabIndex = 0;
            this._episodeGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this._episodeGrid_DataBindingComplete);
            // 
            // _episodeGridContextMenu
            // 
            this._episodeGridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._downloadEpisodeMenuItem});
            this._episodeGridContextMenu.Name = "_episodeGridContextMenu";
            this._episodeGridContextMenu.ShowImageMargin = false;
            this._episodeGridContextMenu.Size = new System.Drawing.Size(148, 26);
            // 
            // _downloadEpisodeMenuItem
            // 
            this._downloadEpisodeMenuItem.Name = "_downloadEpisodeMenuItem";
            this._downloadEpisodeMenuItem.Size = new System.Drawing.Size(147, 22);
            this._downloadEpisodeMenuItem.Text = "Download Episode";
            this._downloadEpisodeMenuItem.Click += new System.EventHandler(this.downloadEpisodeToolStripMenuItem_Click);
            // 
            // _logTabPage
            // 
            this._logTabPage.Controls.Add(this._logGrid);
            this._logTabPage.Location = new System.Drawing.Point(4, 22);
            this._logTabPage.Name = "_logTabPage";
            this._logTabPage.Padding = new System.Windows.Forms.Padding(3);
            this._logTabPage.Size = new System.Drawing.Size(916, 294);
            this._logTabPage.TabIndex = 0;
            this._logTabPage.Text = "Log";
            this._logTabPage.UseVisualStyleBackColor = true;
            // 
            // _logGrid
            // 
            this._logGrid.AllowUserToAddRows = false;
            this._logGrid.AllowUserToDeleteRows = false;
            this._logGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._logGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._logGrid.Location = new System.Drawing.Point(3, 3);
            this._logGrid.Name = "_logGrid";
            this._logGrid.ReadOnly = true;
            this._logGrid.Size = new System.Drawing.Size(910, 288);
            this._logGrid.TabIndex = 0;
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._overallProgressBar,
            this._nextFeedUpdateStatusLabel,
            this._downloadStatusLabel,
            this._syncStatusLabel});
            this._statusStrip.Location = new System.Drawing.Point(0, 366);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.Size = new System.Drawing.Size(675, 22);
            this._statusStrip.TabIndex = 1;
            this._statusStrip.Text = "statusStrip1";
            // 
            // _overallProgressBar
            // 
            this._overallProgressBar.Name = "_overallProgressBar";
            this._overallProgressBar.Size = new System.Drawing.Size(100, 16);
            this._overallProgressBar.Visible = false;
            // 
            // _nextFeedUpdateStatusLabel
            // 
            this._nextFeedUpdateStatusLabel.AutoSize = false;
            this._nextFeedUpdateStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._nextFeedUpdateStatusLabel.Name = "_nextFeedUpdateStatusLabel";
            this._nextFeedUpdateStatusLabel.Size = new System.Drawing.Size(140, 17);
            this._nextFeedUpdateStatusLabel.Text = "<< update >>";
            // 
            // _downloadStatusLabel
            // 
            this._downloadStatusLabel.AutoSize = false;
            this._downloadStatusLabel.Name = "_downloadStatusLabel";
            this._downloadStatusLabel.Size = new System.Drawing.Size(100, 17);
            this._downloadStatusLabel.Text = "<< download >>";
            // 
            // _syncStatusLabel
            // 
            this._syncStatusLabel.AutoSize = false;
            this._syncStatusLabel.Name = "_syncStatusLabel";
            this._syncStatusLabel.Size = new System.Drawing.Size(100, 17);
            this._syncStatusLabel.Text = "<<sync>>";
            // 
            // _downloadProgressBar
            // 
            this._downloadProgressBar.Name = "_downloadProgressBar";
            this._downloadProgressBar.Size = new System.Drawing.Size(100, 16);
            // 
            // _currentDownloadStatusLabel
            // 
            this._currentDownloadStatusLabel.Name = "_currentDownloadStatusLabel";
            this._currentDownloadStatusLabel.Size = new System.Drawing.Size(139, 17);
            this._currentDownloadStatusLabel.Text = "<< current download >>";
            // 
            // _cancelDownloadButton
            // 
            this._cancelDownloadButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._cancelDownloadButton.DropDownButtonWidth = 0;
            this._cancelDownloadButton.Image = ((System.Drawing.Image)(resources.GetObject("_cancelDownloadButton.Image")));
            this._cancelDownloadButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._cancelDownloadButton.Name = "_cancelDownloadButton";
            this._cancelDownloadButton.Size = new System.Drawing.Size(48, 20);
            this._cancelDownloadButton.Text = "Cancel";
            this._cancelDownloadButton.Visible = false;
            this._cancelDownloadButton.ButtonClick += new System.EventHandler(this._cancelDownloadButton_ButtonClick);
            // 
            // _menuStrip
            // 
            this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.podcastsToolStripMenuItem});
            this._menuStrip.Location = new System.Drawing.Point(0, 0);
            this._menuStrip.Name = "_menuStrip";
            this._menuStrip.Size = new System.Drawing.Size(675, 24);
            this._menuStrip.TabIndex = 1;
            this._menuStrip.Text = "menuStrip1";
            // 
            // podcastsToolStripMenuItem
            // 
            this.podcastsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateToolStripMenuItem,
            this.syncToolStripMenuItem,
            this._addPodcastMenuItem,
            this._addPodcastFromClipboardMenuItem,
            this._importFromOpmlMenuItem,
            this.exportSubscriptionsToolStripMenuItem,
            this.optionsToolStripMenuItem1});
            this.podcastsToolStripMenuItem.Name = "podcastsToolStripMenuItem";
            this.podcastsToolStripMenuItem.Size = new System.Drawing.Size(66, 20);
            this.podcastsToolStripMenuItem.Text = "Podcasts";
            this.podcastsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.podcastsToolStripMenuItem_DropDownOpening);
            this.podcastsToolStripMenuItem.Click += new System.EventHandler(this.podcastsToolStripMenuItem_Click);
            // 
            // updateToolStripMenuItem
            // 
            this.updateToolStripMenuItem.Name = "updateToolStripMenuItem";
            this.updateToolStripMenuItem.Size = new System.Drawing.Size(279, 22);
            this.updateToolStripMenuItem.Text = "Update";
            this.updateToolStripMenuItem.Click += new System.EventHandler(this.updateToolStripMenuItem_Click);
            // 
            // syncToolStripMenuItem
            // 
            this.syncToolStripMenuItem.Name = "syncToolStripMenuItem";
            this.syncToolStripMenuItem.Size = new System.Drawing.Size(279, 22);
            this.syncToolStripMenuItem.Text = "Sync";
            this.syncToolStripMenuItem.Click += new System.EventHandler(this.syncToolStripMenuItem_Click);
            // 
            // _addPodcastMenuItem
            // 
            this._addPodcastMenuItem.Name = "_addPodcastMenuItem";
            this._addPodcastMenuItem.Size = new System.Drawing.Size(279, 22);
            this._addPodcastMenuItem.Text = "Add...";
            this._addPodcastMenuItem.Click += new System.EventHandler(this._addPodcastMenuItem_Click);
            // 
            // _addPodcastFromClipboardMenuItem
            // 
            this._addPodcastFromClipboardMenuItem.Name = "_addPodcastFromClipboardMenuItem";
            this._addPodcastFromClipboardMenuItem.Size = new System.Drawing.Size(279, 22);
            this._addPodcastFromClipboardMenuItem.Text = "<<add from clipboard dynamic text>>";
            this._addPodcastFromClipboardMenuItem.Click += new System.EventHandler(this._addPodcastFromClipboardMenuItem_Click);
            // 
            // _importFromOpmlMenuItem
            // 
            this._importFromOpmlMenuItem.Name = "_importFromOpmlMenuItem";
            this._importFromOpmlMenuItem.Size = new System.Drawing.Size(279, 22);
            this._importFromOpmlMenuItem.Text = "Import...";
            this._importFromOpmlMenuItem.Click += new System.EventHandler(this._importFromOpmlMenuItem_Click);
            // 
            // exportSubscriptionsToolStripMenuItem
            // 
            this.exportSubscriptionsToolStripMenuItem.Name = "exportSubscriptionsToolStripMenuItem";
            this.exportSubscriptionsToolStripMenuItem.Size = new System.Drawing.Size(279, 22);
            this.exportSubscriptionsToolStripMenuItem.Text = "Export...";
            this.exportSubscriptionsToolStripMenuItem.Click += new System.EventHandler(this.exportSubscriptionsToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem1
            // 
            this.optionsToolStripMenuItem1.Name = "optionsToolStripMenuItem1";
            this.optionsToolStripMenuItem1.Size = new System.Drawing.Size(279, 22);
            this.optionsToolStripMenuItem1.Text = "Options...";
            this.optionsToolStripMenuItem1.Click += new System.EventHandler(this.optionsToolStripMenuItem1_Click);
            // 
            // _syncTab
            // 
            this._syncTab.Controls.Add(this._syncGrid);
            this._syncTab.Location = new System.Drawing.Point(4, 22);
            this._syncTab.Name = "_syncTab";
            this._syncTab.Padding = new System.Windows.Forms.Padding(3);
            this._syncTab.Size = new System.Drawing.Size(667, 294);
            this._syncTab.TabIndex = 2;
            this._syncTab.Text = "Sync";
            this._syncTab.UseVisualStyleBackColor = true;
            // 
            // _syncGrid
            // 
            this._syncGrid.AllowUserToAddRows = false;
            this._syncGrid.AllowUserToDeleteRows = false;
            this._syncGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._syncGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._syncGrid.Location = new System.Drawing.Point(3, 3);
            this._syncGrid.Name = "_syncGrid";
            this._syncGrid.ReadOnly = true;
            this._syncGrid.Size = new System.Drawing.Size(661, 288);
            this._syncGrid.TabIndex = 0;
            // 
            // _downloadTab
            // 
            this._downloadTab.Controls.Add(this._downloadGrid);
            this._downloadTab.Location = new System.Drawing.Point(4, 22);
            this._downloadTab.Name = "_downloadTab";
            this._downloadTab.Padding = new System.Windows.Forms.Padding(3);
            this._downloadTab.Size = new System.Drawing.Size(916, 294);
            this._downloadTab.TabIndex = 3;
            this._downloadTab.Text = "Download";
            this._downloadTab.UseVisualStyleBackColor = true;
            // 
            // _downloadGrid
            // 
            this._downloadGrid.AllowUserToAddRows = false;
            this._downloadGrid.AllowUserToDeleteRows = false;
            this._downloadGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._downloadGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._downloadGrid.Location = new System.Drawing.Point(3, 3);
            this._downloadGrid.Name = "_downloadGrid";
            this._downloadGrid.ReadOnly = true;
            this._downloadGrid.Size = new System.Drawing.Size(910, 288);
            this._downloadGrid.TabIndex = 0;
            // 
            // _podcastsTabPage
            // 
            this._podcastsTabPage.Controls.Add(this.splitContainer1);
            this._podcastsTabPage.Location = new System.Drawing.Point(4, 22);
            this._podcastsTabPage.Name = "_podcastsTabPage";
            this._podcastsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this._podcastsTabPage.Size = new System.Drawing.Size(916, 294);
            this._podcastsTabPage.TabIndex = 1;
            this._podcastsTabPage.Text = "Podcasts";
            this._podcastsTabPage.UseVisualStyleBackColor = true;
            // 
            // _downloadStatusStrip
            // 
            this._downloadStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._currentDownloadStatusLabel,
            this._downloadProgressBar,
            this._cancelDownloadButton});
            this._downloadStatusStrip.Location = new System.Drawing.Point(0, 344);
            this._downloadStatusStrip.Name = "_downloadStatusStrip";
            this._downloadStatusStrip.Size = new System.Drawing.Size(675, 22);
            this._downloadStatusStrip.TabIndex = 2;
            this._downloadStatusStrip.Text = "statusStrip1";
            // 
            // _syncStatusStrip
            // 
            this._syncStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._syncProgressLabel,
            this._syncProgressBar,
            this._syncStatusStripHideButton});
            this._syncStatusStrip.Location = new System.Drawing.Point(0, 322);
            this._syncStatusStrip.Name = "_syncStatusStrip";
            this._syncStatusStrip.Size = new System.Drawing.Size(675, 22);
            this._syncStatusStrip.TabIndex = 3;
            this._syncStatusStrip.Text = "statusStrip1";
            // 
            // _syncProgressLabel
            // 
            this._syncProgressLabel.Name = "_syncProgressLabel";
            this._syncProgressLabel.Size = new System.Drawing.Size(117, 17);
            this._syncProgressLabel.Text = "<< sync progress >>";
            // 
            // _syncProgressBar
            // 
            this._syncProgressBar.Name = "_syncProgressBar";
            this._syncProgressBar.Size = new System.Drawing.Size(100, 16);
            // 
            // _syncStatusStripHideButton
            // 
            this._syncStatusStripHideButton.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
            this._syncStatusStripHideButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._syncStatusStripHideButton.Name = "_syncStatusStripHideButton";
            this._syncStatusStripHideButton.Size = new System.Drawing.Size(36, 17);
            this._syncStatusStripHideButton.Text = "Close";
            this._syncStatusStripHideButton.Click += new System.EventHandler(this._syncStatusStripHideButton_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(675, 388);
            this.Controls.Add(this._syncStatusStrip);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._downloadStatusStrip);
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._menuStrip);
            this.Name = "MainForm";
            this.Text = "Podcasts";
            this._tabControl.ResumeLayout(false);
            this._syncTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._syncGrid)).EndInit();
            this._downloadTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._downloadGrid)).EndInit();
            this._podcastsTabPage.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._feedGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._episodeGrid)).EndInit();
            this._episodeGridContextMenu.ResumeLayout(false);
            this._logTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._logGrid)).EndInit();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this._menuStrip.ResumeLayout(false);
            this._menuStrip.PerformLayout();
            this._downloadStatusStrip.ResumeLayout(false);
            this._downloadStatusStrip.PerformLayout();
            this._syncStatusStrip.ResumeLayout(false);
            this._syncStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private TabControl _tabControl;
        private TabPage _logTabPage;
        private DataGridView _logGrid;
        private TabPage _podcastsTabPage;
        private MenuStrip _menuStrip;
        private System.Windows.Forms.ToolStripMenuItem podcastsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _addPodcastMenuItem;
        private System.Windows.Forms.ToolStripMenuItem updateToolStripMenuItem;
        private System.Windows.Forms.StatusStrip _statusStrip;
        private System.Windows.Forms.ToolStripMenuItem _addPodcastFromClipboardMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _importFromOpmlMenuItem;
        private System.Windows.Forms.TabPage _syncTab;
        private System.Windows.Forms.DataGridView _syncGrid;
        private System.Windows.Forms.ToolStripStatusLabel _syncStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel _downloadStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel _currentDownloadStatusLabel;
        private System.Windows.Forms.TabPage _downloadTab;
        private System.Windows.Forms.DataGridView _downloadGrid;
        private System.Windows.Forms.ToolStripProgressBar _downloadProgressBar;
        private System.Windows.Forms.ToolStripMenuItem syncToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        
        private System.Windows.Forms.DataGridView _feedGrid;
        private System.Windows.Forms.DataGridView _episodeGrid;
        private System.Windows.Forms.ToolStripProgressBar _overallProgressBar;
        private System.Windows.Forms.ToolStripMenuItem exportSubscriptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip _episodeGridContextMenu;
        private System.Windows.Forms.ToolStripMenuItem _downloadEpisodeMenuItem;
        private System.Windows.Forms.ToolStripSplitButton _cancelDownloadButton;
        private System.Windows.Forms.ToolStripStatusLabel _nextFeedUpdateStatusLabel;
        private StatusStrip _downloadStatusStrip;
        private StatusStrip _syncStatusStrip;
        private ToolStripStatusLabel _syncProgressLabel;
        private ToolStripProgressBar _syncProgressBar;
        private int _syncFileFail;
        private int _syncFileSuccess;
        private ToolStripStatusLabel _syncStatusStripHideButton;

    }
}
