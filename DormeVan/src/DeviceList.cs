using System;
using System.Data;
using System.Windows.Forms;

namespace DormeVan
{
    /// <summary>
    /// The devices found by a search, one row each, bound to Form_Search's grid through
    /// bindingSource_devList. The row keeps a copy of the Device_Info and the Form_Config opened
    /// for it, so a grid row index is always the list index. Used on the UI thread only.
    /// </summary>
    class DeviceList
    {
        public delegate void show_dbg_msg(int type, object argv);
        private show_dbg_msg show_dbg_msg_callback;

        private DataTable dt_devList = new DataTable("devList");
        public BindingSource bindingSource_devList = new BindingSource();

        private int _select_idx = -1;
        public int select_idx { get { return _select_idx; } set { _select_idx = value; } }
        public int dev_count { get { return bindingSource_devList.Count; } }

        /// <summary>
        /// 16 columns in the order table_show_colmn expects; the last two hold the objects and are
        /// hidden there.
        /// </summary>
        public DeviceList(show_dbg_msg showCallback)
        {
            show_dbg_msg_callback = showCallback;
            string[] col_names = { "No.", "Model Name", "IP Address", "MAC Address", "Netmask", "Gateway", "Device Name", "Password",
                                   "ID", "Command Port", "Command", "Command Set", "User Web", "Web Base", "dev_info", "cfg_form" };
            for (int i = 0; i < col_names.Length; i++)
                dt_devList.Columns.Add(col_names[i], typeof(object));
            bindingSource_devList.DataSource = dt_devList;
        }

        public void clear_select_idx()
        {
            _select_idx = -1;
        }

        /// <summary>
        /// Empties the list at the start of a search; the bound grid follows.
        /// </summary>
        public void clear()
        {
            dt_devList.Clear();
            _select_idx = -1;
        }

        /// <summary>
        /// Returns true when the MAC was not listed yet and a copy was added, false for a repeated
        /// reply.
        /// </summary>
        public bool add_device_info(ref Device_Info d_info)
        {
            for (int i = 0; i < dev_count; i++)
            {
                if (get_dev_info(i).MAC.Equals(d_info.MAC))
                    return false;
            }
            dt_devList.Rows.Add(dev_count + 1, d_info.Model_Name, d_info.IP, d_info.MAC, d_info.Netmask, d_info.Gateway, d_info.Device_Name,
                d_info.PasswordFlag ? "Yes" : "No", d_info.ID, d_info.CommandPort, d_info.CommandEnable, d_info.CommandSet,
                d_info.supportUserWeb ? "Yes" : "No", "0x" + d_info.WebBase.ToString("X8"), d_info.copy(), null);
            show_dbg_msg_callback((int)Form_Search.UI_TYPE.SCH_DBG_WND, "add device: " + d_info.MAC + "\r\n");
            return true;
        }

        DataRowView get_row(int idx)
        {
            return (DataRowView)bindingSource_devList[idx];
        }

        public Device_Info get_dev_info(int idx)
        {
            return (Device_Info)get_row(idx)["dev_info"];
        }

        public Form_Config get_regist_form(int idx)
        {
            return get_row(idx)["cfg_form"] as Form_Config;
        }

        public void regist_form(ref Form_Config cfg_form, int idx)
        {
            get_row(idx).Row["cfg_form"] = cfg_form;
        }

        /// <summary>
        /// A window closing after its list was cleared has no row left to unregister.
        /// </summary>
        public void unregist_form(int idx)
        {
            if (idx < dev_count)
                get_row(idx).Row["cfg_form"] = DBNull.Value;
        }
    }
}
