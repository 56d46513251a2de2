/*
 * Shows the figures of an opened cache header in a fixed tool window. The CacheHeader constructor
 * writes each count beside a kilobyte figure from FormatBytes, turning block counts into bytes
 * first. The folder label is worked out again through GetDirectoryPath rather than read from the
 * header. InitializeComponent lays everything out, and the CacheHeader constructor replaces all
 * its placeholder texts.
 */
using System;
using System.Windows.Forms;

namespace CookieChipper {
	internal class PropertiesWindow : Form {
		/// <summary>
		/// Size of a block in bytes. Block counts are multiplied by it before FormatBytes.
		/// </summary>
		private const int BlockSize = 128;

	private Panel titlePanel;
	private PictureBox pictureBox;
	private Panel separatorPanel;
	private TextBox pathBox;
	private Label fileSizeLabel;
	private Label blocksLabel;
	private Label signatureLabel;
	private Label recordsLabel;
	private Label allocatedLabel;
	private Label cacheLabel;
	private Label quotaLabel;
	private Label signatureBox;
	private Label fileSizeBox;
	private Label recordsBox;
	private Label blocksBox;
	private Label allocatedBox;
	private Label cacheBox;
	private Label quotaBox;
	private Label fileSizeKBox;
	private Label blocksKBox;
	private Label allocatedKBox;
	private Label cacheKBox;
	private Label quotaKBox;
	private Label cacheULabel;
	private Label quotaULabel;
	private Label allocatedULabel;
	private Label blocksULabel;
	private Label fileSizeULabel;
	private Label slotsBox;
	private Label hashLabel;
	private Label hashTablesBox;
	private Label hashKBox;
	private Label hashULabel;
	private Panel hashPanel;
	/// <summary>
	/// Never assigned here, so Dispose has nothing extra to free beyond the controls.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	public PropertiesWindow() {
		InitializeComponent();
	}

	/// <summary>
	/// Chains to this() so the controls exist before their text is set.
	/// </summary>
	public PropertiesWindow(CacheHeader header) : this() {
		CacheLocation location;
		// Only the location is used; the returned path is discarded.
		CookieCacheProvider.GetDirectoryPath(out location);

		// pathBox is multiline, so the location shows on a second line.
		this.pathBox.Text = $"{System.IO.Path.GetFullPath(header.Path)}{Environment.NewLine}({location.GetDescription()})";

		this.signatureBox.Text = header.Signature;
		this.fileSizeBox.Text = header.FileSize.ToString("N0");
		this.fileSizeKBox.Text = FormatBytes(header.FileSize);

		// hashLabel is docked right in hashPanel, so longer text stays aligned with the value
		// column.
		this.hashLabel.Text = $"Hash tables ({header.HashTables}):";
		this.hashTablesBox.Text = header.HashBlocks.ToString();
		// For example, 2 hash blocks are 256 bytes and show (<1KB).
		this.hashKBox.Text = FormatBytes(header.HashBlocks * BlockSize);

		this.recordsBox.Text = header.Records.ToString();
		// Each hash block holds BlockSize / 8 = 16 slots. For example, 2 hash blocks give 32
		// slots, so 20 records show "(12 free)".
		this.slotsBox.Text = $"({(header.HashBlocks * BlockSize / 8) - header.Records} free)";
		this.blocksBox.Text = header.TotalBlocks.ToString("N0");
		// For example, 8,192 blocks are 1,048,576 bytes and show (1,024KB).
		this.blocksKBox.Text = FormatBytes(header.TotalBlocks * BlockSize);
		this.allocatedBox.Text = header.AllocatedBlocks.ToString("N0");
		this.allocatedKBox.Text = FormatBytes(header.AllocatedBlocks * BlockSize);

		this.cacheBox.Text = header.CacheSize.ToString("N0");
		// Cache size and quota are already in bytes, so they are not multiplied.
		this.cacheKBox.Text = FormatBytes(header.CacheSize);
		this.quotaBox.Text = header.CacheQuota.ToString("N0");
		this.quotaKBox.Text = FormatBytes(header.CacheQuota);
	}

	/// <summary>
	/// Gives a whole-kilobyte figure in parentheses, rounded down. 0 gives "(0KB)", 1 to 1023 gives
	/// "(&lt;1KB)", and 1536 gives "(1KB)".
	/// </summary>
	private string FormatBytes(int bytes) {
		if (bytes == 0)
			return "(0KB)";
		else if (bytes < 1024)
			return "(<1KB)";
		else {
			// Integer division rounds down: 5000 bytes give 4.
			var kbytes = bytes / 1024;
			// N0 adds group separators from the current culture.
			return $"({kbytes:N0}KB)";
		}
	}

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		// The base class disposes the child controls.
		base.Dispose(disposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
this.titlePanel = new System.Windows.Forms.Panel();
this.pathBox = new System.Windows.Forms.TextBox();
this.pictureBox = new System.Windows.Forms.PictureBox();
this.separatorPanel = new System.Windows.Forms.Panel();
this.fileSizeLabel = new System.Windows.Forms.Label();
this.blocksLabel = new System.Windows.Forms.Label();
this.signatureLabel = new System.Windows.Forms.Label();
this.recordsLabel = new System.Windows.Forms.Label();
this.allocatedLabel = new System.Windows.Forms.Label();
this.cacheLabel = new System.Windows.Forms.Label();
this.quotaLabel = new System.Windows.Forms.Label();
this.signatureBox = new System.Windows.Forms.Label();
this.fileSizeBox = new System.Windows.Forms.Label();
this.recordsBox = new System.Windows.Forms.Label();
this.blocksBox = new System.Windows.Forms.Label();
this.allocatedBox = new System.Windows.Forms.Label();
this.cacheBox = new System.Windows.Forms.Label();
this.quotaBox = new System.Windows.Forms.Label();
this.fileSizeKBox = new System.Windows.Forms.Label();
this.blocksKBox = new System.Windows.Forms.Label();
this.allocatedKBox = new System.Windows.Forms.Label();
this.cacheKBox = new System.Windows.Forms.Label();
this.quotaKBox = new System.Windows.Forms.Label();
this.cacheULabel = new System.Windows.Forms.Label();
this.quotaULabel = new System.Windows.Forms.Label();
this.allocatedULabel = new System.Windows.Forms.Label();
this.blocksULabel = new System.Windows.Forms.Label();
this.fileSizeULabel = new System.Windows.Forms.Label();
this.slotsBox = new System.Windows.Forms.Label();
this.hashLabel = new System.Windows.Forms.Label();
this.hashTablesBox = new System.Windows.Forms.Label();
this.hashKBox = new System.Windows.Forms.Label();
this.hashULabel = new System.Windows.Forms.Label();
this.hashPanel = new System.Windows.Forms.Panel();
this.titlePanel.SuspendLayout();
((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
this.hashPanel.SuspendLayout();
this.SuspendLayout();
// 
// titlePanel
// 
this.titlePanel.BackColor = System.Drawing.SystemColors.Window;
this.titlePanel.Controls.Add(this.pathBox);
this.titlePanel.Controls.Add(this.pictureBox);
this.titlePanel.Dock = System.Windows.Forms.DockStyle.Top;
this.titlePanel.Location = new System.Drawing.Point(0, 0);
this.titlePanel.Name = "titlePanel";
this.titlePanel.Size = new System.Drawing.Size(534, 60);
this.titlePanel.TabIndex = 0;
// 
// pathBox
// 
this.pathBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
this.pathBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.pathBox.Location = new System.Drawing.Point(84, 16);
this.pathBox.Multiline = true;
this.pathBox.Name = "pathBox";
this.pathBox.Size = new System.Drawing.Size(448, 37);
this.pathBox.TabIndex = 2;
this.pathBox.TabStop = false;
this.pathBox.Text = "<path>";
// 
// pictureBox
// 
this.pictureBox.Image = global::CookieChipper.Properties.Resources.properties;
this.pictureBox.Location = new System.Drawing.Point(33, 12);
this.pictureBox.Name = "pictureBox";
this.pictureBox.Size = new System.Drawing.Size(32, 32);
this.pictureBox.TabIndex = 0;
this.pictureBox.TabStop = false;
// 
// separatorPanel
// 
this.separatorPanel.BackColor = System.Drawing.Color.Black;
this.separatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
this.separatorPanel.Location = new System.Drawing.Point(0, 60);
this.separatorPanel.Name = "separatorPanel";
this.separatorPanel.Size = new System.Drawing.Size(534, 1);
this.separatorPanel.TabIndex = 1;
// 
// fileSizeLabel
// 
this.fileSizeLabel.AutoSize = true;
this.fileSizeLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.fileSizeLabel.Location = new System.Drawing.Point(94, 111);
this.fileSizeLabel.Name = "fileSizeLabel";
this.fileSizeLabel.Size = new System.Drawing.Size(50, 13);
this.fileSizeLabel.TabIndex = 2;
this.fileSizeLabel.Text = "File size:";
// 
// blocksLabel
// 
this.blocksLabel.AutoSize = true;
this.blocksLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.blocksLabel.Location = new System.Drawing.Point(73, 177);
this.blocksLabel.Name = "blocksLabel";
this.blocksLabel.Size = new System.Drawing.Size(71, 13);
this.blocksLabel.TabIndex = 3;
this.blocksLabel.Text = "Total blocks:";
// 
// signatureLabel
// 
this.signatureLabel.AutoSize = true;
this.signatureLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.signatureLabel.Location = new System.Drawing.Point(84, 85);
this.signatureLabel.Name = "signatureLabel";
this.signatureLabel.Size = new System.Drawing.Size(60, 13);
this.signatureLabel.TabIndex = 4;
this.signatureLabel.Text = "Signature:";
// 
// recordsLabel
// 
this.recordsLabel.AutoSize = true;
this.recordsLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.recordsLabel.Location = new System.Drawing.Point(30, 155);
this.recordsLabel.Name = "recordsLabel";
this.recordsLabel.Size = new System.Drawing.Size(114, 13);
this.recordsLabel.TabIndex = 5;
this.recordsLabel.Text = "Addressable records:";
// 
// allocatedLabel
// 
this.allocatedLabel.AutoSize = true;
this.allocatedLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.allocatedLabel.Location = new System.Drawing.Point(50, 199);
this.allocatedLabel.Name = "allocatedLabel";
this.allocatedLabel.Size = new System.Drawing.Size(94, 13);
this.allocatedLabel.TabIndex = 6;
this.allocatedLabel.Text = "Allocated blocks:";
// 
// cacheLabel
// 
this.cacheLabel.AutoSize = true;
this.cacheLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.cacheLabel.Location = new System.Drawing.Point(84, 221);
this.cacheLabel.Name = "cacheLabel";
this.cacheLabel.Size = new System.Drawing.Size(63, 13);
this.cacheLabel.TabIndex = 7;
this.cacheLabel.Text = "Cache size:";
// 
// quotaLabel
// 
this.quotaLabel.AutoSize = true;
this.quotaLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.quotaLabel.Location = new System.Drawing.Point(72, 243);
this.quotaLabel.Name = "quotaLabel";
this.quotaLabel.Size = new System.Drawing.Size(75, 13);
this.quotaLabel.TabIndex = 8;
this.quotaLabel.Text = "Cache quota:";
// 
// signatureBox
// 
this.signatureBox.AutoSize = true;
this.signatureBox.Location = new System.Drawing.Point(153, 85);
this.signatureBox.Name = "signatureBox";
this.signatureBox.Size = new System.Drawing.Size(10, 13);
this.signatureBox.TabIndex = 9;
this.signatureBox.Text = "-";
// 
// fileSizeBox
// 
this.fileSizeBox.Location = new System.Drawing.Point(153, 111);
this.fileSizeBox.Name = "fileSizeBox";
this.fileSizeBox.Size = new System.Drawing.Size(80, 13);
this.fileSizeBox.TabIndex = 9;
this.fileSizeBox.Text = "123";
this.fileSizeBox.TextAlign = System.Drawing.ContentAlignment.TopRight;
// 
// recordsBox
// 
this.recordsBox.Location = new System.Drawing.Point(153, 155);
this.recordsBox.Name = "recordsBox";
this.recordsBox.Size = new System.Drawing.Size(80, 13);
this.recordsBox.TabIndex = 9;
this.recordsBox.Text = "123";
this.recordsBox.TextAlign = System.Drawing.ContentAlignment.TopRight;
// 
// blocksBox
// 
this.blocksBox.Location = new System.Drawing.Point(153, 177);
this.blocksBox.Name = "blocksBox";
this.blocksBox.Size = new System.Drawing.Size(80, 13);
this.blocksBox.TabIndex = 9;
this.blocksBox.Text = "123";
this.blocksBox.TextAlign = System.Drawing.ContentAlignment.TopRight;
// 
// allocatedBox
// 
this.allocatedBox.Location = new System.Drawing.Point(153, 199);
this.allocatedBox.Name = "allocatedBox";
this.allocatedBox.Size = new System.Drawing.Size(80, 13);
this.allocatedBox.TabIndex = 9;
this.allocatedBox.Text = "123";
this.allocatedBox.TextAlign = System.Drawing.ContentAlignment.TopRight;
// 
// cacheBox
// 
this.cacheBox.Location = new System.Drawing.Point(153, 221);
this.cacheBox.Name = "cacheBox";
this.cacheBox.Size = new System.Drawing.Size(80, 13);
this.cacheBox.TabIndex = 9;
this.cacheBox.Text = "8,123,123";
this.cacheBox.TextAlign = System.Drawing.ContentAlignment.TopRight;
// 
// quotaBox
// 
this.quotaBox.Location = new System.Drawing.Point(153, 243);
this.quotaBox.Name = "quotaBox";
this.quotaBox.Size = new System.Drawing.Size(80, 13);
this.quotaBox.TabIndex = 9;
this.quotaBox.Text = "8,123,123";
this.quotaBox.TextAlign = System.Drawing.ContentAlignment.TopRight;
// 
// fileSizeKBox
// 
this.fileSizeKBox.AutoSize = true;
this.fileSizeKBox.Location = new System.Drawing.Point(274, 111);
this.fileSizeKBox.Name = "fileSizeKBox";
this.fileSizeKBox.Size = new System.Drawing.Size(10, 13);
this.fileSizeKBox.TabIndex = 9;
this.fileSizeKBox.Text = "-";
// 
// blocksKBox
// 
this.blocksKBox.AutoSize = true;
this.blocksKBox.Location = new System.Drawing.Point(274, 177);
this.blocksKBox.Name = "blocksKBox";
this.blocksKBox.Size = new System.Drawing.Size(10, 13);
this.blocksKBox.TabIndex = 9;
this.blocksKBox.Text = "-";
// 
// allocatedKBox
// 
this.allocatedKBox.AutoSize = true;
this.allocatedKBox.Location = new System.Drawing.Point(274, 199);
this.allocatedKBox.Name = "allocatedKBox";
this.allocatedKBox.Size = new System.Drawing.Size(10, 13);
this.allocatedKBox.TabIndex = 9;
this.allocatedKBox.Text = "-";
// 
// cacheKBox
// 
this.cacheKBox.AutoSize = true;
this.cacheKBox.Location = new System.Drawing.Point(274, 221);
this.cacheKBox.Name = "cacheKBox";
this.cacheKBox.Size = new System.Drawing.Size(10, 13);
this.cacheKBox.TabIndex = 9;
this.cacheKBox.Text = "-";
// 
// quotaKBox
// 
this.quotaKBox.AutoSize = true;
this.quotaKBox.Location = new System.Drawing.Point(274, 243);
this.quotaKBox.Name = "quotaKBox";
this.quotaKBox.Size = new System.Drawing.Size(54, 13);
this.quotaKBox.TabIndex = 9;
this.quotaKBox.Text = "(8,192KB)";
// 
// cacheULabel
// 
this.cacheULabel.AutoSize = true;
this.cacheULabel.Location = new System.Drawing.Point(230, 221);
this.cacheULabel.Name = "cacheULabel";
this.cacheULabel.Size = new System.Drawing.Size(32, 13);
this.cacheULabel.TabIndex = 9;
this.cacheULabel.Text = "bytes";
// 
// quotaULabel
// 
this.quotaULabel.AutoSize = true;
this.quotaULabel.Location = new System.Drawing.Point(230, 243);
this.quotaULabel.Name = "quotaULabel";
this.quotaULabel.Size = new System.Drawing.Size(32, 13);
this.quotaULabel.TabIndex = 9;
this.quotaULabel.Text = "bytes";
// 
// allocatedULabel
// 
this.allocatedULabel.AutoSize = true;
this.allocatedULabel.Location = new System.Drawing.Point(230, 199);
this.allocatedULabel.Name = "allocatedULabel";
this.allocatedULabel.Size = new System.Drawing.Size(38, 13);
this.allocatedULabel.TabIndex = 9;
this.allocatedULabel.Text = "blocks";
// 
// blocksULabel
// 
this.blocksULabel.AutoSize = true;
this.blocksULabel.Location = new System.Drawing.Point(230, 177);
this.blocksULabel.Name = "blocksULabel";
this.blocksULabel.Size = new System.Drawing.Size(38, 13);
this.blocksULabel.TabIndex = 9;
this.blocksULabel.Text = "blocks";
// 
// fileSizeULabel
// 
this.fileSizeULabel.AutoSize = true;
this.fileSizeULabel.Location = new System.Drawing.Point(230, 111);
this.fileSizeULabel.Name = "fileSizeULabel";
this.fileSizeULabel.Size = new System.Drawing.Size(32, 13);
this.fileSizeULabel.TabIndex = 9;
this.fileSizeULabel.Text = "bytes";
// 
// slotsBox
// 
this.slotsBox.AutoSize = true;
this.slotsBox.Location = new System.Drawing.Point(274, 155);
this.slotsBox.Name = "slotsBox";
this.slotsBox.Size = new System.Drawing.Size(63, 13);
this.slotsBox.TabIndex = 10;
this.slotsBox.Text = "1 empty slot";
// 
// hashLabel
// 
this.hashLabel.AutoSize = true;
this.hashLabel.Dock = System.Windows.Forms.DockStyle.Right;
this.hashLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
this.hashLabel.Location = new System.Drawing.Point(36, 0);
this.hashLabel.Name = "hashLabel";
this.hashLabel.Size = new System.Drawing.Size(85, 13);
this.hashLabel.TabIndex = 11;
this.hashLabel.Text = "Hash tables (1):";
// 
// hashTablesBox
// 
this.hashTablesBox.Location = new System.Drawing.Point(153, 133);
this.hashTablesBox.Name = "hashTablesBox";
this.hashTablesBox.Size = new System.Drawing.Size(80, 13);
this.hashTablesBox.TabIndex = 12;
this.hashTablesBox.Text = "123";
this.hashTablesBox.TextAlign = System.Drawing.ContentAlignment.TopRight;
// 
// hashKBox
// 
this.hashKBox.AutoSize = true;
this.hashKBox.Location = new System.Drawing.Point(274, 133);
this.hashKBox.Name = "hashKBox";
this.hashKBox.Size = new System.Drawing.Size(10, 13);
this.hashKBox.TabIndex = 13;
this.hashKBox.Text = "-";
// 
// hashULabel
// 
this.hashULabel.AutoSize = true;
this.hashULabel.Location = new System.Drawing.Point(230, 133);
this.hashULabel.Name = "hashULabel";
this.hashULabel.Size = new System.Drawing.Size(38, 13);
this.hashULabel.TabIndex = 14;
this.hashULabel.Text = "blocks";
// 
// hashPanel
// 
this.hashPanel.Controls.Add(this.hashLabel);
this.hashPanel.Location = new System.Drawing.Point(23, 133);
this.hashPanel.Name = "hashPanel";
this.hashPanel.Size = new System.Drawing.Size(121, 13);
this.hashPanel.TabIndex = 15;
// 
// PropertiesWindow
// 
this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
this.ClientSize = new System.Drawing.Size(534, 286);
this.Controls.Add(this.hashPanel);
this.Controls.Add(this.hashULabel);
this.Controls.Add(this.hashKBox);
this.Controls.Add(this.hashTablesBox);
this.Controls.Add(this.slotsBox);
this.Controls.Add(this.quotaBox);
this.Controls.Add(this.cacheBox);
this.Controls.Add(this.allocatedBox);
this.Controls.Add(this.blocksBox);
this.Controls.Add(this.recordsBox);
this.Controls.Add(this.quotaKBox);
this.Controls.Add(this.quotaULabel);
this.Controls.Add(this.fileSizeULabel);
this.Controls.Add(this.blocksULabel);
this.Controls.Add(this.allocatedULabel);
this.Controls.Add(this.cacheULabel);
this.Controls.Add(this.cacheKBox);
this.Controls.Add(this.allocatedKBox);
this.Controls.Add(this.blocksKBox);
this.Controls.Add(this.fileSizeKBox);
this.Controls.Add(this.fileSizeBox);
this.Controls.Add(this.signatureBox);
this.Controls.Add(this.quotaLabel);
this.Controls.Add(this.cacheLabel);
this.Controls.Add(this.allocatedLabel);
this.Controls.Add(this.recordsLabel);
this.Controls.Add(this.signatureLabel);
this.Controls.Add(this.blocksLabel);
this.Controls.Add(this.fileSizeLabel);
this.Controls.Add(this.separatorPanel);
this.Controls.Add(this.titlePanel);
this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
this.Name = "PropertiesWindow";
this.ShowInTaskbar = false;
this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
this.Text = "Cache Properties";
this.titlePanel.ResumeLayout(false);
this.titlePanel.PerformLayout();
((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
this.hashPanel.ResumeLayout(false);
this.hashPanel.PerformLayout();
this.ResumeLayout(false);
this.PerformLayout();
}
	}
}
