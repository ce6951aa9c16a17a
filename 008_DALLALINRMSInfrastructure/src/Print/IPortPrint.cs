namespace DALLALIN.RMS.Infrastructure.Print
{
    /// <summary>
    /// 串口打印机接口
    /// </summary>
    public interface IPortPrint : IPrintUtil
    {
        /// <summary>
        /// 写数据给打印机，以字符形式写入
        /// </summary>
        /// <param name="data"></param>
        ActionMessage<int> Write(string data);
        /// <summary>
        /// 写数据给打印机
        /// </summary>
        /// <param name="data"></param>
        ActionMessage<int> Write(byte[] data);
        /// <summary>
        /// 连接打印机
        /// </summary>
        ActionMessage Connect();
        /// <summary>
        /// 关闭连接
        /// </summary>
        void Close();
        /// <summary>
        /// 检查打印完成
        /// </summary>
        /// <param name="brand"></param>
        /// <param name="timeout"></param>
        /// <param name="controlType"></param>
        /// <param name="printerWay"></param>
        ActionMessage CheckReceipt(string brand, int timeout, PrintControlType controlType, int printerWay, bool isCheckEndStatus);

        /// <summary>
        /// 发送检查打印机状态
        /// </summary>
        /// <param name="brand"></param>
        void EnableCheck(string brand);

        /// <summary>
        /// 设置打印机主动响应
        /// </summary>
        /// <param name="controlType">打印机控制方式</param>
        /// <param name="brand">品牌</param>
        void EnableAutoResponse(PrintControlType controlType, string brand);
        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="brand">品牌</param>
        /// <returns>返回true，成功；返回false，失败</returns>
        ActionMessage<PrinterStatus> GetPrinterStatu(string brand, int timeout);
        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="colorCmd"></param>
        /// <param name="sizeCmd"></param>
        void SetFont(string colorCmd, string[] sizeCmd);
        /// <summary>
        /// 打印图片
        /// </summary>
        /// <param name="paddingText">填充文本</param>
        /// <param name="img">被打印的图片</param>
        /// <param name="lineSpaceCmd">行间距指令</param>
        void PrintPhoto(string paddingText, System.Drawing.Image img, string[] lineSpaceCmd);
        /// <summary>
        /// 打印图片
        /// </summary>
        /// <param name="paddingBytes">填充文本</param>
        /// <param name="img">被打印的图片</param>
        /// <param name="lineSpaceCmd">行间距指令</param>
        void PrintPhoto(byte[] paddingBytes, System.Drawing.Image img, string[] lineSpaceCmd);

        /// <summary>
        /// 打印条码
        /// </summary>
        /// <param name="paddingText">填充文本</param>
        /// <param name="barCode">条码内容</param>
        /// <param name="barCodeType">条码类型</param>
        /// <param name="lineSpaceCmd">行间距指令</param>
        void PrintBarCode(string paddingText, string barCode, int barCodeType, string[] lineSpaceCmd);

        /// <summary>
        /// 设置行间距
        /// </summary>
        /// <param name="lineSpcace"></param>
        void PrintLineSpacing(int lineSpcace);

        /// <summary>
        /// 蜂鸣
        /// </summary>
        /// <param name="brand"></param>
        void Buzzing(string brand);

        /// <summary>
        /// 自动切刀
        /// </summary>
        /// <returns></returns>
        bool QueryCutterStatu(int rowsCount);
        /// <summary>
        /// 获取ESC指令
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        byte[] ParseToESCByte(string cmd);
    }
}
