using System;
using System.Windows.Forms;

namespace Ixsalin.Efw.Driver
{
    /// <summary>
    /// Edits the filter names and focus offsets of the wheel's configurations; OK keeps and saves them.
    /// Standalone shows the Save and Load buttons.
    /// </summary>
    public class SetupDialogForm : Form
    {
        FilterWheelBase wheel;
        ComboBox comboConfigurations = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        TextBox textName = new TextBox { Dock = DockStyle.Top };
        DataGridView gridFilters = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        FlowLayoutPanel panelButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
        Button btnSave = new Button { Text = "Save", Visible = false };
        Button btnLoad = new Button { Text = "Load", Visible = false };

        public SetupDialogForm(FilterWheelBase wheel)
        {
            this.wheel = wheel;
            Text = "Ixsalin Filter Wheel Setup";
            Width = 360;
            Height = 360;
            gridFilters.Columns.Add("Name", "Filter name");
            gridFilters.Columns.Add("Offset", "Focus offset");
            Button btnOK = new Button { Text = "OK" };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnOK.Click += (s, e) => { if (Apply()) { wheel.SaveConfigurations(); DialogResult = DialogResult.OK; } };
            btnSave.Click += (s, e) => { if (Apply()) wheel.SaveConfigurations(); };
            btnLoad.Click += (s, e) => { wheel.LoadConfigurations(false); ShowConfigurations(); };
            comboConfigurations.SelectionChangeCommitted += (s, e) => { wheel.CurrentConfigurationIndex = comboConfigurations.SelectedIndex; ShowConfiguration(); };
            panelButtons.Controls.AddRange(new Control[] { btnCancel, btnOK, btnSave, btnLoad });
            Controls.AddRange(new Control[] { gridFilters, textName, comboConfigurations, panelButtons });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            if (wheel.ConfigurationNames.Count == 0) wheel.LoadConfigurations(true);
            ShowConfigurations();
        }

        public bool Standalone
        {
            get { return btnSave.Visible; }
            set { btnSave.Visible = btnLoad.Visible = value; }
        }

        void ShowConfigurations()
        {
            comboConfigurations.DataSource = wheel.ConfigurationNames;
            if (comboConfigurations.Items.Count > 0) comboConfigurations.SelectedIndex = wheel.CurrentConfigurationIndex;
            ShowConfiguration();
        }

        void ShowConfiguration()
        {
            gridFilters.Rows.Clear();
            if (comboConfigurations.Items.Count == 0) return;
            FilterWheelConfiguration configuration = wheel.CurrentConfiguration;
            textName.Text = configuration.ConfigurationName;
            for (int i = 0; i < configuration.Count; i++) gridFilters.Rows.Add(configuration.FilterName(i), configuration.FocusOffset(i));
        }

        /// <summary>Keeps the edited configuration; false with a message when a name or offset is not valid.</summary>
        bool Apply()
        {
            if (comboConfigurations.Items.Count == 0) return true;
            FilterWheelConfiguration edited = wheel.CurrentConfiguration.Copy();
            try
            {
                edited.ConfigurationName = textName.Text;
                for (int i = 0; i < edited.Count; i++)
                {
                    edited.set_FilterName(i, Convert.ToString(gridFilters.Rows[i].Cells[0].Value));
                    edited.set_FocusOffset(i, Convert.ToInt32(gridFilters.Rows[i].Cells[1].Value));
                }
                wheel.SetCurrentConfiguration(edited);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            ShowConfigurations();
            return true;
        }
    }
}
