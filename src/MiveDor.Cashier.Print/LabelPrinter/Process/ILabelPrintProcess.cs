namespace MiveDor.Cashier.Print.LabelPrinter.Process
{
    /// <summary>
    /// A label can has one or multiple items.
    /// </summary>
    public interface ILabelPrintProcess
    {
        /// <summary>
        /// 将数据分配到各个具体标签，执行标签任务
        /// </summary>
        void Execute();
    }
}
