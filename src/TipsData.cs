//一条提示：类型 1 一个按钮，2 两个按钮；按钮点击发送对应的方法名
public class TipsData
{
	public int TipsType;
	public string TipsText;
	/// <summary>
	/// The second listener is read only when TipsType is 2.
	/// </summary>
	public string TipsListener_1;
	public string TipsListener_2;
}
