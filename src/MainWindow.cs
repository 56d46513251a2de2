/*
 * Builds the main form in code and fills a five-column list from a provider that the check box
 * picks. LoadCookies throws away any previous provider, opens a new one and pulls cookies with
 * GetNext until it gives null, passing each through oven.Bake before ShowRow fills its row. Each
 * row keeps its Cookie in Tag, so Export, Delete and Clean hand back the same objects the provider
 * gave out. Delete and Clean reload the whole list afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CookieChipper
{
    /// <summary>
    /// Lists the cookies of the cache or of the cookie files, with their states, and works on the
    /// selected ones.
    /// </summary>
    internal class MainWindow : Form
    {
        #region Fields

        private readonly Oven oven = new Oven();
        private ICookieProvider provider;
        /// <summary>
        /// The last status text, kept so the locked-domain count can be refreshed without losing
        /// it.
        /// </summary>
        private string message;

        private FlowLayoutPanel toolPanel;
        private CheckBox filesBox;
        private Button propertiesButton;
        private ListView listView;
        private Label statusLabel;

        #endregion Fields

        public MainWindow()
        {
            InitializeComponent();
            // Any change in oven redraws the status line, keeping the locked count current.
            oven.PropertyChanged += (sender, e) => Say(message);
            // Runs after InitializeComponent, since loading writes to the list, check box and
            // status label.
            LoadCookies();
        }

        /// <summary>
        /// Lists the cookies of a new provider; the check box chooses the cookie files or the cache.
        /// </summary>
        private void LoadCookies()
        {
            if (provider != null) { provider.Dispose(); }
            listView.Items.Clear();
            provider = CookieProviderFactory.Create(filesBox.Checked);
            bool opened = provider.Open();
            // Properties is offered only for an opened cache, as ShowProperties casts the provider
            // to CookieCacheProvider.
            propertiesButton.Enabled = opened && !filesBox.Checked;
            if (!opened) { Say("No cookie cache was found."); return; }

            for (Cookie cookie = provider.GetNext(); cookie != null; cookie = provider.GetNext())
            {
                oven.Bake(cookie);
                // Only the domain is known here; the other four cells start empty for ShowRow.
                ShowRow(listView.Items.Add(new ListViewItem(new[] { cookie.Domain, "", "", "", "" }) { Tag = cookie }));
            }
            Say($"{listView.Items.Count} cookies.");
        }

        private void ShowRow(ListViewItem item)
        {
            var cookie = (Cookie)item.Tag;
            item.SubItems[1].Text = cookie.State.ToString();
            // MinValue stands for no expiry and shows blank.
            item.SubItems[2].Text = cookie.Expires == DateTime.MinValue ? "" : cookie.Expires.ToString("g");
            item.SubItems[3].Text = cookie.Updated.ToString("g");
            item.SubItems[4].Text = System.IO.Path.GetFileName(cookie.Path);
        }

        private void Say(string text)
        {
            message = text;
            statusLabel.Text = $"{message}   Locked domains: {oven.Locked}";
        }

        private List<Cookie> Selected()
        {
            return listView.SelectedItems.Cast<ListViewItem>().Select(item => (Cookie)item.Tag).ToList();
        }

        private bool Confirm(string question)
        {
            return MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        /// <summary>
        /// Locks (oven.Add) or unlocks (oven.Remove) the selected cookies' domains, then shows every
        /// row's new states.
        /// </summary>
        private void ChangeLocks(Action<Cookie> change)
        {
            Selected().ForEach(change);
            // Every row is baked again, not only the selected ones, because a lock covers a whole
            // domain.
            foreach (ListViewItem item in listView.Items)
            {
                oven.Bake((Cookie)item.Tag);
                ShowRow(item);
            }
        }

        private void Export(object sender, EventArgs e)
        {
            List<Cookie> cookies = Selected();
            if (cookies.Count == 0) { return; }
            using (var dialog = new SaveFileDialog { Filter = "Text files|*.txt|All files|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                { Say($"{provider.Export(dialog.FileName, cookies)} cookies exported."); }
            }
        }

        private void Delete(object sender, EventArgs e)
        {
            List<Cookie> cookies = Selected();
            if (cookies.Count == 0 || !Confirm($"Delete {cookies.Count} cookies for good?")) { return; }
            int count = provider.Delete(cookies);
            // Reloading comes before Say because LoadCookies sets its own status text, which would
            // replace the count.
            LoadCookies();
            Say($"{count} cookies deleted.");
        }

        private void Clean(object sender, EventArgs e)
        {
            // With no cookies listed the source may not be open, and there is nothing to clean.
            if (listView.Items.Count == 0 || !Confirm("Delete every cookie whose domain is not locked?")) { return; }
            // Only cookies whose domain oven does not report as locked are removed.
            int count = provider.Clean(c => !oven.IsLocked(c));
            LoadCookies();
            Say($"{count} cookies cleaned.");
        }

        private void ShowProperties(object sender, EventArgs e)
        {
            using (var window = new PropertiesWindow(((CookieCacheProvider)provider).Header))
            { window.ShowDialog(this); }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Saves oven's locks, then closes the provider's file.
            oven.Save();
            provider.Dispose();
            base.OnFormClosed(e);
        }

        private Button AddButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            this.toolPanel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Docked controls are laid out from the last added back, so the list, added first, fills
        /// only the space the toolbar and status label leave. Ticking or clearing the check box
        /// reloads from the other source.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(4) };
            this.filesBox = new CheckBox { Text = "Cookie files", AutoSize = true, Margin = new Padding(3, 8, 12, 3) };
            this.filesBox.CheckedChanged += (sender, e) => LoadCookies();
            this.toolPanel.Controls.Add(this.filesBox);
            AddButton("Lock", (sender, e) => ChangeLocks(oven.Add));
            AddButton("Unlock", (sender, e) => ChangeLocks(oven.Remove));
            AddButton("Export…", Export);
            AddButton("Delete", Delete);
            AddButton("Clean", Clean);
            this.propertiesButton = AddButton("Properties…", ShowProperties);

            this.listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
            this.listView.Columns.Add("Domain", 160);
            this.listView.Columns.Add("States", 200);
            this.listView.Columns.Add("Expires", 120);
            this.listView.Columns.Add("Updated", 120);
            this.listView.Columns.Add("File", 160);

            this.statusLabel = new Label { Dock = DockStyle.Bottom, Height = 22, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.toolPanel);
            this.Controls.Add(this.statusLabel);
            this.Name = "MainWindow";
            this.Text = "CookieChipper";
        }
    }
}
