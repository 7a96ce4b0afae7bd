/**JOYO支付响应状态 */
public enum JoyoResponseState
{
    /// <summary>
    /// Begin is 0, so a new or unset state reads as Begin.
    /// </summary>
    Begin = 0,
    Success = 1, // 支付成功
    Fail = 2,
    Cancel = 3, // 支付取消
}
