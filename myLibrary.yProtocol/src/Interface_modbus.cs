/*
 * Declares what a Modbus transport offers over sockets: setup or connection to a remote address,
 * sending a function-data buffer to an address, gathering received frames into an ArrayList, a
 * combined send and receive, stopping, and a notice event.
 */
using System;
using System.Collections;
using System.Net.Sockets; // TCP
using System.Timers;
using System.IO.Ports; // RS 232

namespace myLibrary.yProtocol
{
    public interface Interface_modbus
    {
        event EventHandler myLibModbusNoticeEvent;

        int listen_max { set; get; }
        Socket fd_recv { set; get; }
        Socket fd_send { set; get; }

        int  init(bool no_delay);
        int  connect(String remote_ip, String remote_port, bool no_delay);
        void disconnect();

        int  send(byte addr, byte[] func_data_buf, int buf_len);
        int  recv(ref ArrayList adu_list);
        void stop();

        int send_recv(byte[] func_data_buf, int buf_len, ref ArrayList adu_list);
    }
}
