/*
 * Each button first checks its paths and stores all three in app_cfg through save_paths, then
 * hands a process object to a modal Form_waitMsg. Once that returns, the text in result_str is
 * shown in a message box. The owner must set app_cfg and dev_info before the form is shown,
 * because Load reads both. The password given to the constructor is used only by the upload.
 */
using System;
using System.IO;
using System.Windows.Forms;
using myLibrary.yForms;
using myLibrary.yTool;

namespace DormeVan
{
    /// <summary>
    /// Builds the user web image from a source folder with convert_web_data and uploads an image
    /// file to the device with upgrade_frm. app_cfg and dev_info are set after construction, so the
    /// fields are filled on Load; the three paths are kept in app_cfg.txt.
    /// </summary>
    public partial class Form_cvt_web : Form
    {
        /// <summary>
        /// One message box is shared by every report on this form; show_msg opens it modally, so
        /// each message waits for the user.
        /// </summary>
        private Form_myMsg myMsgBox = new Form_myMsg();
        /// <summary>
        /// Taken at construction and passed unchanged as OrgPassword when uploading; conversion
        /// never uses it.
        /// </summary>
        private string dev_password;
        public App_Settings app_cfg;
        public Device_Info dev_info;

        public Form_cvt_web(string password)
        {
            InitializeComponent();
            dev_password = password;
        }

        private void Form_cvt_web_Load(object sender, EventArgs e)
        {
            // A null dev_info or app_cfg fails here, since both are read without a check.
            this.Text = "Web Data - " + dev_info.IP;
            this.txtBox_src.Text = app_cfg.src_dir;
            this.txtBox_out.Text = app_cfg.output_file;
            this.txtBox_upload.Text = app_cfg.load_file;
        }

        private void show_msg(string s)
        {
            myMsgBox.show_msg(s);
            myMsgBox.ShowDialog();
        }

        /// <summary>
        /// Writes all three text boxes, not just the one the action used, so an upload also stores
        /// the unchecked source and output paths.
        /// </summary>
        private void save_paths()
        {
            app_cfg.src_dir = this.txtBox_src.Text;
            app_cfg.output_file = this.txtBox_out.Text;
            app_cfg.load_file = this.txtBox_upload.Text;
            app_cfg.save_cfg();
        }

        private void btn_src_browse_Click(object sender, EventArgs e)
        {
            // A cancelled dialog leaves the current path untouched.
            if (folderBrowserDlg_src.ShowDialog() != DialogResult.OK) { return; }
            this.txtBox_src.Text = folderBrowserDlg_src.SelectedPath;
        }

        private void btn_out_browse_Click(object sender, EventArgs e)
        {
            if (saveFileDlg_out.ShowDialog() != DialogResult.OK) { return; }
            this.txtBox_out.Text = saveFileDlg_out.FileName;
        }

        private void btn_upload_browse_Click(object sender, EventArgs e)
        {
            if (openFileDlg_upload.ShowDialog() != DialogResult.OK) { return; }
            this.txtBox_upload.Text = openFileDlg_upload.FileName;
        }

        private void btn_convert_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(this.txtBox_src.Text))
                {
                    show_msg("Source folder is invalid.");
                    return;
                }
                if (!myGeneral.check_output_filename(this.txtBox_out.Text))
                {
                    show_msg("File name is invalid.");
                    return;
                }
                // Saved before the conversion runs, so the paths persist even when it fails.
                save_paths();

                convert_web_data cvt_proc = new convert_web_data();
                // The names in the image are cut at src_dir's length, so src_dir must end in a
                // separator ("/index.htm").
                cvt_proc.src_dir = this.txtBox_src.Text.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                cvt_proc.out_file = this.txtBox_out.Text;
                cvt_proc.web_base = dev_info.WebBase;
                // ShowDialog returns only when the wait form closes, so result_str is read after
                // the process has ended.
                Form_waitMsg wait_form = new Form_waitMsg(cvt_proc);
                wait_form.ShowDialog();
                show_msg(wait_form.result_str);
            }
            catch (Exception ex)
            {
                // Validation, conversion and wait-form errors all end here, shown with a
                // "Convert:" prefix rather than rethrown.
                show_msg("Convert:" + ex.Message);
            }
        }

        /// <summary>
        /// Sends the file as Form_Config's upgrade does: S:reboot=2 over the command port, then TFTP.
        /// </summary>
        private void btn_upload_Click(object sender, EventArgs e)
        {
            try
            {
                if (!myGeneral.check_filename(this.txtBox_upload.Text))
                {
                    show_msg("File name is invalid.");
                    return;
                }
                save_paths();

                // Only the original address, command port, password, MAC, command set and model
                // are filled; upgrade_frm gets nothing else from this form.
                Device_Settings dev_settings = new Device_Settings();
                dev_settings.OrgIP = dev_info.IP;
                dev_settings.OrgCmdPort = dev_info.CommandPort.ToString();
                dev_settings.OrgPassword = dev_password;
                dev_settings.MAC = dev_info.MAC;
                dev_settings.CommandSet = dev_info.CommandSet;
                dev_settings.Model_Name = dev_info.Model_Name;

                // The settings object goes in by reference, so upgrade_frm can change fields of
                // this local copy, which is not read afterwards.
                upgrade_frm upgrade_proc = new upgrade_frm(ref dev_settings);
                upgrade_proc.upgrade_filename = this.txtBox_upload.Text;
                Form_waitMsg wait_form = new Form_waitMsg(upgrade_proc);
                wait_form.ShowDialog();
                show_msg(wait_form.result_str);
            }
            catch (Exception ex)
            {
                // Any error from building or running the upload is shown with an "Upload:" prefix.
                show_msg("Upload:" + ex.Message);
            }
        }
    }
}
