using System;
using System.Net.Sockets;

using myLibrary.yFiles;
using myLibrary.yForms;
using myLibrary.galnoNo;

namespace DormeVan
{
    /// <summary>
    /// TCP client for a device's console port. run_process connects (inside Form_waitMsg), then
    /// recv_process reads without blocking, and write_log appends the received text to log_file.
    /// </summary>
    class console_tcp : Interface_ThreadProcess
    {
        bool _run_status = false;
        String msg = "";
        int prg_value = 0, prg_max = 100;

        tcp_proc tcp_func = new tcp_proc();
        Socket cnn_socket = null;
        log_txt log_writer = null;
        String _log_file;

        bool _cnn_flag = false;
        public bool cnn_flag
        {
            get { return _cnn_flag; }
            set { _cnn_flag = value; }
        }

        public console_tcp(String dev_ip, String cport, String log_file)
        {
            tcp_func.remote_ip = dev_ip;
            tcp_func.remote_port = Convert.ToInt32(cport);
            // Non-blocking, so recv gives 0 while nothing has arrived and -1 once the peer closed.
            tcp_func.blocking = false;
            _log_file = log_file;
        }

        public bool run_status
        {
            get { return _run_status; }
        }

        public String run_process()
        {
            try
            {
                _run_status = true;
                prg_value = 10;
                msg = "connect to " + tcp_func.remote_ip + ":" + tcp_func.remote_port;
                cnn_socket = tcp_func.connect(false);
                _cnn_flag = true;
                prg_value = prg_max;
                return "Connect Finished";
            }
            catch (System.Exception ex)
            {
                throw new Exception("console_tcp:run_process:" + ex.Message);
            }
            finally
            {
                _run_status = false;
            }
        }

        /// <summary>
        /// Returns the number of bytes read, 0 when nothing has arrived yet, or below 0 when the
        /// peer closed the connection or there is none.
        /// </summary>
        public int recv_process(byte[] rbuf, int rlen)
        {
            try
            {
                return tcp_func.recv(cnn_socket, rbuf, rlen);
            }
            catch (System.Exception ex)
            {
                throw new Exception("console_tcp:recv_process:" + ex.Message);
            }
        }

        /// <summary>
        /// Closes the connection. It can be called before a connect and more than once; cnn_flag
        /// is left to the caller.
        /// </summary>
        public void stop_process()
        {
            try
            {
                if (cnn_socket != null)
                {
                    tcp_func.close(cnn_socket);
                    cnn_socket = null;
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception("console_tcp:stop_process:" + ex.Message);
            }
        }

        /// <summary>
        /// log_txt's constructor opens the file, so that stream is closed at once; write_data then
        /// opens, appends and closes it for each call.
        /// </summary>
        public void write_log(String str)
        {
            try
            {
                if (log_writer == null)
                {
                    log_writer = new log_txt(_log_file, true);
                    log_writer.close();
                }
                log_writer.write_data(str);
            }
            catch (System.Exception ex)
            {
                throw new Exception("console_tcp:write_log:" + ex.Message);
            }
        }

        public String get_process_msg()
        {
            return msg;
        }

        public int get_process_max()
        {
            return prg_max;
        }

        public int get_process()
        {
            return prg_value;
        }
    }
}
