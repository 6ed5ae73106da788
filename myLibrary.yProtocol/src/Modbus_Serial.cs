/*
 * Adapts a SerialPort to a Modbus interface. The constructor first builds the Modbus processor
 * with this object's read, write and log methods, then applies port settings given as strings.
 * init must open the port before send or recv are used. send checks its arguments and passes the
 * address and function data to the processor's mb_send. recv returns what mb_recv yields, filling
 * the caller's ADU list. Failures are logged through the report delegate and rethrown with a
 * method-name prefix, and both stop and disconnect close the port.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Collections;

#pragma warning disable 0168, 0169


namespace myLibrary.yProtocol
{
    /// <summary>
    /// Carries one message string to handlers of myLibModbusNoticeEvent; the setter is private, so
    /// the text is fixed once the object is built.
    /// </summary>
    public class myLibModbusNoticeEventArgs : EventArgs
    {
        public string mesg_str { get; private set; }

        public myLibModbusNoticeEventArgs(string mesg_str)
        {
            this.mesg_str = mesg_str;
        }
    }//class myLibModbusNoticeEventArgs
    


    /// <summary>
    /// Modbus over a serial port. Framing is delegated to Modbus, with send_process and
    /// recv_process as its I/O. The socket members are fixed stubs.
    /// </summary>
    public class Modbus_Serial : Interface_modbus
    {
        public delegate void report_log(string msg);
        /// <summary>
        /// Called without a null check in every catch block and by log_msg, so the constructor must
        /// receive a non-null delegate.
        /// </summary>
        private report_log rpt_log;

        /// <summary>
        /// Created once in the constructor; send and recv both forward to it, so it holds the
        /// protocol framing while this class only moves bytes.
        /// </summary>
        private Modbus mb_data_process;
        
        public event EventHandler myLibModbusNoticeEvent;

        /// <summary>
        /// Raises the event only when a handler is attached, passing this instance as sender, so
        /// firing it with no subscribers does not throw.
        /// </summary>
        protected virtual void OnmyLibModbusNoticeEvent(myLibModbusNoticeEventArgs e)
        {
            if (myLibModbusNoticeEvent != null)
                myLibModbusNoticeEvent(this, e);
        }
        /// <summary>
        /// Serial transport has no listener or sockets; the setters ignore their values.
        /// </summary>
        public int listen_max { get { return 0; } set { } }
        public System.Net.Sockets.Socket fd_recv { get { return null; } set { } }
        public System.Net.Sockets.Socket fd_send { get { return null; } set { } }

        /// <summary>
        /// Created with the object so set_serial_arg can configure it before init opens it.
        /// </summary>
        private SerialPort serial_port = new SerialPort();

        public Modbus_Serial(int mb_type, 
                                string PortName,
                                string sBaudRate, 
                                string sParity,
                                string sDataBits, 
                                string sStopBits,
                                report_log rlog)
        {
            try
            {
                rpt_log = rlog;

                // The processor gets this instance's bound recv_process, send_process and log_msg
                // methods, so its I/O and logging go through serial_port and rpt_log.
                mb_data_process = new Modbus(recv_process,
                                                send_process,
                                                this.log_msg);
                mb_data_process.protocol_type = mb_type;
                
                // Port settings are applied after the processor exists; a bad value throws from
                // set_serial_arg and is rethrown here with the Modbus_Serial prefix.
                set_serial_arg(PortName, sBaudRate, sParity, sDataBits, sStopBits);
            }
            catch (System.Exception s)
            {
                throw new System.Exception("Modbus_Serial:" + s.Message);
            }
        }
        private void set_serial_arg(
                                    string PortName,
                                    string sBaudRate,
                                    string sParity, 
                                    string sDataBits, 
                                    string sStopBits)
        {
            try
            {
                serial_port.PortName = PortName;
                // Convert.ToInt32 needs plain digits: "9600" gives 9600, while text such as "9600
                // bps" throws FormatException, which the catch below logs and rethrows.
                serial_port.BaudRate = Convert.ToInt32(sBaudRate);
                                
                // A parity string that is not recognised leaves the port's existing parity
                // unchanged, and no error is raised.
                if (sParity.Equals("NONE"))
                {
                    serial_port.Parity = Parity.None;
                }
                else if (sParity.Equals("EVEN"))
                {
                    serial_port.Parity = Parity.Even;
                }
                else if (sParity.Equals("ODD"))
                {
                    serial_port.Parity = Parity.Odd;
                }
                else if (sParity.Equals("MARK"))
                {
                    serial_port.Parity = Parity.Mark;
                }
                else if (sParity.Equals("SPACE"))
                {
                    serial_port.Parity = Parity.Space;
                }

                // SerialPort accepts only 5 to 8 data bits, so a value outside that range throws
                // here and goes through the same log-and-rethrow path.
                serial_port.DataBits = Convert.ToInt16(sDataBits);

                // Any stop-bits string other than "2" selects one stop bit.
                if (sStopBits.Equals("2"))
                {
                    serial_port.StopBits = StopBits.Two;
                }
                else
                {
                    serial_port.StopBits = StopBits.One;
                }

                // Flow control is off, so writes and reads are not gated by RTS/CTS or XON/XOFF.
                serial_port.Handshake = Handshake.None;                
            }
            catch (System.Exception s)
            {
                rpt_log("set_serial_arg:" + s.Message);
                throw new System.Exception("set_serial_arg:" + s.Message);
            }
        }
        
        /// <summary>
        /// Opens the port, then sets the timeouts. no_delay is ignored.
        /// </summary>
        public int init(Boolean no_delay)
        {
            try
            {
                serial_port.Open();
                // A 500 ms read timeout bounds each recv_process call; the resulting
                // TimeoutException becomes a return of 0, so one poll waits at most about half a
                // second.
                serial_port.ReadTimeout = 500;
                serial_port.WriteTimeout = 1000;//太短容易發不出指令給slave浪費時間
                return 0;
            }
            catch (System.Exception s)
            {
                rpt_log("Modbus_Serial:init:" + s.Message);
                throw new System.Exception("Modbus_Serial:init:" + s.Message);
            }
        }

        public int send_process(byte[] sbuf, int slen)
        {
            try
            {
                // Bad arguments throw here instead of returning a code, unlike recv_process, which
                // returns -1 for an empty request.
                if (sbuf == null || slen <= 0)
                {                    
                    rpt_log("Modbus_Serial.send_process:arg null");
                    throw new System.Exception("Modbus_Serial.send_process:arg null");
                }

                // Write either sends all slen bytes or throws once the 1000 ms write timeout
                // expires, so a normal return always reports the full slen.
                serial_port.Write(sbuf, 0, slen);

                return slen;
            }
            catch (System.Exception s)
            {
                rpt_log("Modbus_Serial.send_process:" + s.Message);
                throw new System.Exception("Modbus_Serial.send_process:" + s.Message);
            }
        }

        /// <summary>
        /// Returns the number of bytes read, 0 on a read timeout so callers can poll, or -1 for an
        /// empty buffer or zero length. Other errors are rethrown.
        /// </summary>
        public int recv_process(byte[] rbuf, int rlen)
        {                 
            try
            {                                
                if (rbuf == null || rlen == 0)
                {
                    rpt_log("Modbus_Serial.recv_process:arg null");
                    return -1;
                }

                // Read returns once any bytes are available, so the count can be below rlen; for
                // example, asking for 64 bytes while 5 have arrived returns 5.
                return serial_port.Read(rbuf, 0, rlen);
            }
            catch (TimeoutException)
            {
                // This catch comes before the general one, so timeouts are reported as 0 bytes
                // instead of being logged and rethrown.
                return 0;
            }
            catch (System.Exception s)
            {
                rpt_log("Modbus_Serial.recv_process:" + s.Message);
                throw new System.Exception("Modbus_Serial.recv_process:" + s.Message);
            }
        }
        
        /// <summary>
        /// A serial link needs no connection, so this always returns 0.
        /// </summary>
        public int connect(string remote_ip, string remote_port, Boolean no_delay)
        {
            try
            {
                return 0;
            }
            catch (System.Exception s)
            {
                rpt_log("Modbus_Serial.connect:" + s.Message);
                return -1;
            }
        }

        /// <summary>
        /// Not used for serial transport; always returns 0 without sending anything.
        /// </summary>
        public int send_recv(
                            byte[] func_data_buf,
                            int buf_len,
                            ref ArrayList adu_list)
        {            
            try
            {
                return 0;
            }
            catch (System.Exception s)
            {
                rpt_log("Modbus_Serial.send_recv:" + s.Message);
                return -1;
            }
        }
        public void log_msg(string msg)
        {
            try
            {
                // The processor logs through this method, so its messages end up in the same
                // rpt_log as this class's errors.
                rpt_log(msg);
            }
            catch (System.Exception s)
            {
                throw new System.Exception("Modbus_Serial.log_msg:" + s.Message);
            }
        }

        public int send(byte addr, byte[] func_data_buf, int buf_len)
        {   
            try
            {
                // The address is not checked; only the data buffer and its length are, before the
                // processor builds the frame.
                if (func_data_buf == null || buf_len <= 0)
                {
                    rpt_log("Modbus_Serial:send:arg null");
                    throw new System.Exception("Modbus_Serial:send:arg null");
                }

                // The result is whatever mb_send reports, passed back unchanged.
                return mb_data_process.mb_send(addr, func_data_buf, buf_len);
            }
            catch (System.Exception s)
            {
                rpt_log("Modbus_Serial:send:" + s.Message);
                throw new System.Exception("Modbus_Serial:send:" + s.Message);
            }
        }

        public int recv(ref ArrayList adu_list)
        {                                       
            try
            {
                // adu_list is passed by reference so the processor can fill or replace the
                // caller's list; its return value is passed back unchanged.
                return mb_data_process.mb_recv(ref adu_list);            
            }
            catch(System.Exception s)
            {
                rpt_log("Modbus_Serial:recv:" + s.Message);
                throw new System.Exception("Modbus_Serial:recv:" + s.Message);
            }
        }

        public void stop()
        {
            try
            {                
                // Has the same effect as disconnect; both just close the port, and any error from
                // Close is logged and rethrown.
                serial_port.Close();
            }
            catch (System.Exception s)
            {
                rpt_log("Modbus_Serial:stop:" + s.Message);
                throw new System.Exception("Modbus_Serial:stop:" + s.Message);
            }
        }

        public void disconnect()
        {
            try
            {
                serial_port.Close();
            }
            catch (System.Exception s)
            {
                rpt_log("Modbus_Serial:disconnect:" + s.Message);
                throw new System.Exception("Modbus_Serial:disconnect:" + s.Message);
            }
        }

    }//class Modbus_Serial: Interface_modbus
}//myLibrary.yProtocol
