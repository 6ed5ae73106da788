/*
 * Declares the contract for a file-transfer protocol: an initialization step that returns a status
 * code, a transfer of a named file with a type string, a way to stop it and a type name.
 */
namespace myLibrary.yProtocol
{
    /*-----------------------------------------------------------
     * Transmit() 该方法定义了协议的传输流程
     * InitProtocal() 该方法定义了协议初始化流程
     * stop() 用于停止传输
     * 
     ----------------------------------------------------------- */ 
    public interface Interface_TxProto
    {
        int  InitProtocal();

        void Transmit(string filename,string filetype);

        void ChangeBytes(byte[] cbyte, int pkg_offset, long pkg_idx, int len);

        void stop();

        string get_type();

    }
}
