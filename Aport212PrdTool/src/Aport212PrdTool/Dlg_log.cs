/*
 * Shows log text in a read-only, scrollable box and lets the user save it to a chosen file.
 * Callers set the window title with set_tital and add text with add_string. The toolbar save
 * button opens a save dialog, writes the whole text, and then confirms with a message box. Each
 * public method rethrows any failure as a plain Exception whose message starts with the class and
 * method name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using myLibrary.yTool;
using myLibrary.yForms;
using myLibrary.yFiles;
namespace Aport212PrdTool
{
	public class Dlg_log : Form
	{
		private IContainer components;
		private ToolStrip toolStrip_log;
		private ToolStripButton Btn_save;
		private TextBox txtBox_log;
		private SaveFileDialog saveFileDialog_log;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dlg_log));
            this.toolStrip_log = new System.Windows.Forms.ToolStrip();
            this.Btn_save = new System.Windows.Forms.ToolStripButton();
            this.txtBox_log = new System.Windows.Forms.TextBox();
            this.saveFileDialog_log = new System.Windows.Forms.SaveFileDialog();
            this.toolStrip_log.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip_log
            // 
            this.toolStrip_log.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Btn_save});
            this.toolStrip_log.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_log.Name = "toolStrip_log";
            this.toolStrip_log.Size = new System.Drawing.Size(290, 25);
            this.toolStrip_log.TabIndex = 0;
            this.toolStrip_log.Text = "toolStrip1";
            // 
            // Btn_save
            // 
            this.Btn_save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Btn_save.Image = ((System.Drawing.Image)(resources.GetObject("Btn_save.Image")));
            this.Btn_save.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Btn_save.Name = "Btn_save";
            this.Btn_save.Size = new System.Drawing.Size(23, 22);
            this.Btn_save.Text = "toolStripButton1";
            this.Btn_save.Click += new System.EventHandler(this.Btn_save_Click);
            // 
            // txtBox_log
            // 
            this.txtBox_log.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBox_log.Location = new System.Drawing.Point(0, 25);
            this.txtBox_log.Margin = new System.Windows.Forms.Padding(2);
            this.txtBox_log.Multiline = true;
            this.txtBox_log.Name = "txtBox_log";
            this.txtBox_log.ReadOnly = true;
            this.txtBox_log.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtBox_log.Size = new System.Drawing.Size(290, 312);
            this.txtBox_log.TabIndex = 1;
            // 
            // Dlg_log
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(290, 337);
            this.Controls.Add(this.txtBox_log);
            this.Controls.Add(this.toolStrip_log);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_log";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.Shown += new System.EventHandler(this.Dlg_log_Shown);
            this.toolStrip_log.ResumeLayout(false);
            this.toolStrip_log.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		public Dlg_log()
		{
			InitializeComponent();
		}
		private void Dlg_log_Shown(object sender, EventArgs e)
		{

		}
		public void set_tital(string str)
		{
			try
			{
				this.Text = str;
			}
			catch (Exception e)
			{
				throw new Exception("Dlg_log:set_tital:" + e.Message);
			}
		}
		/// <summary>
		/// Text is appended as given, with no line break added, so callers supply their own.
		/// </summary>
		public void add_string(string str)
		{
			try
			{
				this.txtBox_log.AppendText(str);
			}
			catch (Exception e)
			{
				throw new Exception("Dlg_log:add_string:" + e.Message);
			}
		}
		private void Btn_save_Click(object sender, EventArgs e)
		{
            txt_write fid = null;

			try
			{
				// Cancelling the dialog skips both the write and the confirmation.
				if (this.saveFileDialog_log.ShowDialog() == DialogResult.OK)
				{
                    // The false flag and "ASCII" are passed to txt_write, and the whole log is
                    // written as one line.
                    fid = new txt_write(this.saveFileDialog_log.FileName, false, "ASCII");

					fid.write_line(this.txtBox_log.Text);
					// fid is set to null after closing, so the finally block does not close it a
					// second time.
					fid.flush(); fid.close(); fid = null;
                    // The confirmation appears only after the file has been flushed and closed,
                    // and it stays modal until dismissed.
                    Form_myMsg dlg_msg = new Form_myMsg();
                    dlg_msg.show_msg("Save to file Finished.");
                    dlg_msg.ShowDialog();
                    dlg_msg.Dispose();
				}
			}
			catch (Exception e1) { throw new Exception("Dlg_log:Btn_save:" + e1.Message); }
            finally { if (fid != null) fid.close(); }

		}
	}
}
