using System;

namespace DormeVan
{
    /// <summary>
    /// Every member returns an int status code, and no meaning for the values is fixed here, so
    /// each implementation decides what they mean. send_process takes slen separately, so only the
    /// first slen bytes of sbuf are meant to be sent, not the whole array.
    /// </summary>
    interface Interface_modbus
    {
        /// <summary>
        /// 啟動 modbus 網路服務
        /// </summary>
        int start_process();

        /// <summary>
        /// 關閉 modbus 網路服務
        /// </summary>
        int stop_process();

        /// <summary>
        /// 取得 modbus 目前的狀態
        /// </summary>
        int get_status();

        /// <summary>
        /// 發送並由 modbus 協定包裝
        /// </summary>
        int send_process(Byte[] sbuf, int slen);

        /// <summary>
        /// 接收並解析 modbus 回應
        /// </summary>
        /// <param name="rbuf">output - response data</param>
        /// <param name="maxlen">intput - the maximum of response data</param>
        /// <param name="rlen">output - the length of response data</param>
        int recv_process(ref Byte[] rbuf, int maxlen, ref int rlen);

        /// <summary>
        /// 通訊協定解析
        /// </summary>
        /// <param name="cmd_buf">command buffer</param>
        /// <param name="pro_buf">protocol buffer</param>
        int protocol_process(string[] cmd_buf, ref byte[] pro_buf);

        /// <summary>
        /// 改變 modbus 網路連線參數
        /// </summary>
        int change_config_process(object in_settings);
    }
}
