namespace TeltaNix.Window
{
    //弹窗回应
    public interface IWindowResponse
    {
        /// <summary>
        /// windowId is passed back so one responder can tell apart several dialogs it opened.
        /// </summary>
        void OnWindowResponse(int windowId, ResponseCode response);
    }

    //弹窗响应code
    public enum ResponseCode
    {
        /// <summary>
        /// The same names also appear in TeltaNix.DiffuseX.ResponseCode, so the namespace must be
        /// qualified where both are imported.
        /// </summary>
        YES,//确认
        NO,//取消
    }
}
