//一张卡（Cards.xml），cardid / 100 为所属图集
public class CardObj
{
		public int cardid;
		public string cardName;
		public string modelName;
		//帧标识号，-1 为图片识别
		public int fmCode = -1;
		public string imgTarget;
		//已激活
		public bool activeBool = false;
		//免费卡
		public bool freeBool = false;
}
