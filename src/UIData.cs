//界面数据
public class UIData
{
}
