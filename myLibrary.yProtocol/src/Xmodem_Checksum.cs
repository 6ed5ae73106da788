/*
 * Sends one file with XMODEM using the one-byte checksum, through caller-supplied receive, send,
 * report and clean delegates. Transmit runs a polled state machine. It waits for the receiver's
 * NAK, then loads 128 file bytes into the 132-byte XPackage frame, sends it and waits for ACK or
 * NAK. At the end of the file it sends EOT until that is acknowledged. XPackage holds the frame
 * layout: SOH, block number, its complement, 128 data bytes and the checksum at index 131.
 * Transmit reports "Finished" only if the loop ends while waiting for the EOT acknowledgment;
 * otherwise it throws.
 */
using System;
using System.IO;

using System.Threading;
using myLibrary.yTool;


#pragma warning disable 0168, 0169, 0219

namespace myLibrary.yProtocol
{
    /// <summary>
    /// 傳送客戶端
    /// </summary>
    public class Xmodem_Checksum
    {
        /// <summary>
        /// The wait states look only at the last byte each call returns.
        /// </summary>
        public delegate int ck_recv(byte[] rbuf, int rlen);
        private ck_recv recv;

        public delegate void ck_send(byte[] sbuf, int slen);
        private ck_send send;

        public delegate void ck_report(long curr, long total, string msg);
        private ck_report report;

        public delegate void ck_recv_clean();
        private ck_recv_clean recv_clean;

        /// <summary>
        /// Set by the constructor and cleared by Transmit on the final ACK. A second Transmit on
        /// the same instance therefore throws "stopped (0)" unless this is set to true first.
        /// </summary>
        private bool _run_flag;
        public bool run_flag
        {            
            get { return _run_flag; }
            set { _run_flag = value; }
        }

        /// <summary>
        /// Holds a TX_STATS_TYPE value as an int; it appears in the timeout and stop messages.
        /// </summary>
        private int step_flag;//傳送步驟旗標

        string file_name;//檔案
        FileStream fstream;//檔案操作給予格式
        /// <summary>
        /// A new frame is created for each Transmit, so block numbering restarts at 1.
        /// </summary>
        private XPackage package;

        private DateTime startTime;
        private TimeSpan duration;

        public Xmodem_Checksum(
                    ck_recv recv_func,
                    ck_send send_func,
                    ck_report report_func,
                    ck_recv_clean recv_clean,
                    string filename)
        {
            try
            {
                this.recv = recv_func;
                this.send = send_func;
                this.report = report_func;
                this.recv_clean = recv_clean;
                file_name = filename;
                _run_flag = true;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("Xmodem_Checksum Exception: " + s.Message);
            }
        }
        /// <summary>
        /// Streams the whole file and then returns. Any failure, timeout or stop throws with the
        /// prefix "Xmodem_Checksum:Transmit Exception:", and the file is closed on every exit.
        /// </summary>
        public void Transmit()//傳送檔案
        {
            byte[] cmd_resp = new byte[128];//導收返回var   

            try
            {
                package = new XPackage();
                fstream = new System.IO.FileStream(file_name, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);//開啟檔案
                
                int cmd_resp_len;
                int timeout_sec;

                // For example, 300 bytes give 2 full packets plus 44 bytes, so 3.
                Int64 re_total = fstream.Length / 128;//傳送總對數 = 檔案總大小/128              
                if (fstream.Length % 128 > 0)//有餘數必須加一對，代表要多加一次
                {
                    re_total++;
                }
                step_flag = (int)TX_STATS_TYPE.WAIT_NAK;//控制 傳送步驟的旗標
                startTime = DateTime.Now;
                // 30 seconds for the first NAK; once it arrives, each later wait gets 15 seconds.
                timeout_sec = 30;
                int send_data_retry = 0;
                Int64 re_curr = 0;
                report(re_curr, re_total, "Ready");

                while (_run_flag)
                {
                    switch (step_flag)
                    {
                        case (int)TX_STATS_TYPE.WAIT_NAK://判斷開始

                            cmd_resp_len = recv(cmd_resp, cmd_resp.Length);
                            // Any earlier bytes in the same read are ignored; only a trailing NAK
                            // starts the transfer.
                            if (cmd_resp_len > 0 && cmd_resp[cmd_resp_len - 1] == (byte)XMODEM_CHAR.NAK)
                            {
                                step_flag = (int)TX_STATS_TYPE.READ_FILE;
                                timeout_sec = 15;//正式進入傳送
                                startTime = DateTime.Now;
                            }
                            break;

                        case (int)TX_STATS_TYPE.READ_FILE://開始傳送

                            send_data_retry = 0;
                            // Reads into frame bytes 3 to 130; the header and the checksum byte
                            // stay in place.
                            cmd_resp_len = fstream.Read(package.ByteData, 3, package.DataLen);
                            
                            if (cmd_resp_len == 0)
                            {
                                step_flag = (int)TX_STATS_TYPE.SEND_EOT;
                            }
                            else
                            {
                                //最後一個封包補滿128byte 不足的補0 
                                if (cmd_resp_len < package.DataLen)
                                {
                                    // For example, a 44-byte read zeroes frame bytes 47 to 130.
                                    for (int i = cmd_resp_len; i < package.DataLen; i++)
                                    {
                                        package.ByteData[i + 3] = 0;
                                    }
                                }
                                package.Checksum = DataValidation.Checksum(package.ByteData, 3, package.DataLen);//計算checksum
                                step_flag = (int)TX_STATS_TYPE.SEND_DATA;
                                // Counts packets for the progress report only; the block number in
                                // the frame is advanced separately on each ACK.
                                re_curr++;//封包計數加 1
                            }
                            break;

                        case (int)TX_STATS_TYPE.SEND_DATA://傳送檔案

                            recv_clean();

                            // Always reports 132, the frame size, not the number of file bytes.
                            string iMessage = "send data: " + package.ByteData.Length;
                            if (send_data_retry > 0)
                            {
                                iMessage += ", retry: " + send_data_retry;
                            }
                            report(re_curr, re_total, iMessage);
                            
                            send(package.ByteData, package.ByteData.Length);//傳送封包
                            step_flag = (int)TX_STATS_TYPE.WAIT_RESP;
                            startTime = DateTime.Now;//開始檢查是否傳送結束
                            break;

                        case (int)TX_STATS_TYPE.WAIT_RESP://等待回應(判斷)

                            cmd_resp_len = recv(cmd_resp, cmd_resp.Length);
                            // A reply ending in neither NAK nor ACK is ignored, and waiting
                            // continues until the 15-second limit.
                            if (cmd_resp_len > 0)
                            {
                                if (cmd_resp[cmd_resp_len - 1] == (byte)XMODEM_CHAR.NAK)
                                {
                                    // The check uses the value before the increment: NAKs arriving
                                    // at counts 0 through 5 each cause a resend, and the seventh
                                    // NAK throws.
                                    if (send_data_retry++ > 5)
                                    {
                                        throw new System.Exception("send data retry fail");
                                    }
                                    step_flag = (int)TX_STATS_TYPE.SEND_DATA;//收到NAK返回重新傳送封包
                                }
                                else if (cmd_resp[cmd_resp_len - 1] == (byte)XMODEM_CHAR.ACK)
                                {
                                    // The block number byte wraps from 255 to 0. For example, 1
                                    // becomes 2 with complement 0xFD.
                                    step_flag = (int)TX_STATS_TYPE.READ_FILE;//收到ACK表示成功送出透過step_flag = 1繼續傳送
                                    package.BlockNo++;//封包編號
                                    package.NotBlockNo = (byte)(~package.BlockNo);//反向封包編號 檔案傳輸完成後自然就反相了
                                }
                            }
                            break;

                        case (int)TX_STATS_TYPE.SEND_EOT://傳送檔案傳輸結束的須按字
                            
                            report(re_curr, re_total, "send eot");
                            recv_clean();
                            byte[] EOT = new byte[1];
                            EOT[0] = (byte)XMODEM_CHAR.EOT;
                            send(EOT, 1);//傳輸檔案傳輸結束
                            step_flag = (int)TX_STATS_TYPE.WAIT_END_ACK;
                            startTime = DateTime.Now;
                            break;

                        case (int)TX_STATS_TYPE.WAIT_END_ACK:
                            
                            // Reads at most one byte, so the test is made on that single byte.
                            cmd_resp_len = recv(cmd_resp, 1);//等待開理回應是否傳送完成
                            if (cmd_resp_len > 0)
                            {
                                if (cmd_resp[cmd_resp_len - 1] == (byte)XMODEM_CHAR.NAK)
                                {
                                    // A NAK sends EOT again; only the 15-second limit bounds how
                                    // often this repeats.
                                    step_flag = (int)TX_STATS_TYPE.SEND_EOT;
                                }
                                else if (cmd_resp[cmd_resp_len - 1] == (byte)XMODEM_CHAR.ACK)
                                {                                    
                                    // Ends the loop with step_flag still WAIT_END_ACK, which the
                                    // check after the loop treats as success.
                                    _run_flag = false;
                                }
                            }
                            break;
                    }//switch                    

                    // startTime is reset on each send and when the NAK arrives. In WAIT_NAK it is
                    // never reset, so the receiver has 30 seconds in total to send its first NAK.
                    duration = DateTime.Now - startTime;
                    if (duration.TotalSeconds > timeout_sec)
                    {
                        throw new System.Exception("timeout (" + step_flag + ")");
                    }
                    Thread.Sleep(1);
                }//while (_run_flag)
                // Only the EOT acknowledgment ends the loop in WAIT_END_ACK; a cleared run flag
                // ends it anywhere else.
                if (step_flag != (int)TX_STATS_TYPE.WAIT_END_ACK)
                {
                    throw new System.Exception("stopped (" + step_flag + ")");
                }
                report(re_curr, re_total, "Finished");
            }
            catch (System.Exception s)
            {
                throw new System.Exception("Xmodem_Checksum:Transmit Exception: " + s.Message);
            }
            finally
            {
                try
                {
                    if (fstream != null)
                    {
                        fstream.Close();
                        fstream.Dispose();
                    }
                }
                catch
                {
                }
            }
        }//Transmit
        
        /// <summary>
        /// Byte values of the XMODEM control characters used in the frame and the replies.
        /// </summary>
        private enum XMODEM_CHAR
        {
            NAK = 0x15,
            SOH = 0x01,
            EOT = 0x04,
            ACK = 0x06,
        }
        private enum TX_STATS_TYPE//傳送狀態代號
        {
            WAIT_NAK = 0x0000,  //等待傳送
            READ_FILE = 0x0001, //若無ACK回應則建立檔案開始傳送
            SEND_DATA = 0x0002, //開始傳送
            WAIT_RESP = 0x0003, //等待ACK回應
            SEND_EOT = 0x0004,  //傳送檔輸傳輸結束     
            WAIT_END_ACK = 0x0005,
        }
        /// <summary>
        /// A fixed 132-byte XMODEM frame: SOH at index 0, block number at 1, its complement at 2,
        /// data at 3 to 130 and the checksum at 131. The properties read and write those fixed
        /// indexes.
        /// </summary>
        private class XPackage
        {
            private byte[] _ByteData;//包成一個完整的先不放檔案資料 長度132
            public byte[] ByteData
            {
                get
                {
                    return _ByteData;
                }
            }
           
            /// <summary>
            /// 表示開始的byte
            /// </summary>
            public byte StartByte//修改或取得Byte[0]
            {
                get
                {
                    return _ByteData[0];
                }
                set//設置私有變數 _Bytedata[0]=value
                {
                    _ByteData[0] = value;
                }
            }
           /// <summary>
           /// 表示包序號
           /// </summary>
            public byte BlockNo//修改或取得Byte[1]
            {
                get
                {
                    return _ByteData[1];
                }
                set//設置私有變數 _Bytedata[1]=value
                {
                    _ByteData[1] = value;
                }
            }
            /// <summary>
            /// 表示反向Block No.
            /// </summary>
            public byte NotBlockNo//修改或取得 Byte[2]
            {
                get
                {
                    return _ByteData[2];
                }
                set//設置私有變數 _Bytedata[2]=value
                {
                    _ByteData[2] = value;
                }
            }
           /// <summary>
           /// 表示整個封包的檢查碼
           /// </summary>
            public byte Checksum//修改或取得Byte[131]
            {
                get
                {
                    return _ByteData[131];
                }
                set//設置私有變數 _Bytedata[131]=value
                {
                    _ByteData[131] = value;
                }
            }

           /// <summary>
           /// 表示資料長度
           /// </summary>
            public int DataLen
            {
                // Fixed at 128; it sets the read size, the padding limit and the checksum length.
                get
                {
                    return 128;
                }
            }
           

            /// <summary>
            /// Starts at block 1 with complement 0xFE and a zero checksum; Transmit fills in the
            /// data and checksum for each packet.
            /// </summary>
            public XPackage()
            {                
                _ByteData = new byte[132];

                StartByte = (byte)XMODEM_CHAR.SOH;//至少要包含
                BlockNo = 0x01;//傳送封包編號
                NotBlockNo = 0xfe;//反相的封包編號
                Checksum = 0;//檢查碼
                //ByteData[3]~ByteData[130]的128個空間是給檔案使用
            }//cxtor XPackage  

          

        }//XPackage
    }
}
