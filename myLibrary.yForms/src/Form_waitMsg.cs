/*
 * Runs an Interface_ThreadProcess job on a background thread behind a progress window. On load it
 * starts the worker and a 100 ms timer that copies the job's maximum, position and message into
 * the bar and label. The worker and the Cancel button each try to record a result under _lock, and
 * whichever sets _done first decides result_str. Cancel closes at once with Cancel; otherwise the
 * timer closes with OK after _done is set.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace myLibrary.yForms
{
    /// <summary>
    /// Modal progress window: runs the process on a worker thread and closes when it ends.
    /// result_str holds the text run_process returned, or the exception's message.
    /// </summary>
    public partial class Form_waitMsg : Form
    {
        Interface_ThreadProcess _proc;
        Thread _thread;
        Object _lock = new Object();
        bool _done = false;
        String _result_str = "";

        public String result_str
        {
            get { return _result_str; }
        }

        public Form_waitMsg(Interface_ThreadProcess proc)
        {
            InitializeComponent();
            _proc = proc;
        }

        private void Form_waitMsg_Load(object sender, EventArgs e)
        {
            _thread = new Thread(run_thread);
            // A background thread does not keep the process running if the job is still busy at
            // exit.
            _thread.IsBackground = true;
            _thread.Start();
            timer_update.Start();
        }

        void run_thread()
        {
            String s;
            try
            {
                s = _proc.run_process();
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            lock (_lock)
            {
                // A cancelled dialog keeps the text it was closed with.
                if (!_done)
                {
                    // A null return from run_process is stored as an empty string.
                    _result_str = (s == null) ? "" : s;
                    _done = true;
                }
            }
        }

        private void timer_update_Tick(object sender, EventArgs e)
        {
            try
            {
                int max = _proc.get_process_max();
                progressBar_wait.Maximum = (max > 0) ? max : 100;
                // Clamped into 0..Maximum: a position of 150 with a maximum of 100 shows 100.
                progressBar_wait.Value = Math.Max(0, Math.Min(_proc.get_process(), progressBar_wait.Maximum));
                String msg = _proc.get_process_msg();
                if (msg != null)
                {
                    lbl_msg.Text = msg;
                }
            }
            catch (Exception)
            {
            }

            if (_done)
            {
                timer_update.Stop();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            String s = "Cancel";
            try
            {
                _proc.stop_process();
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            lock (_lock)
            {
                // If the worker finished first, its result is kept and Cancel only closes the
                // window.
                if (!_done)
                {
                    _result_str = s;
                    _done = true;
                }
            }
            timer_update.Stop();
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
