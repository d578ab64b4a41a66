/*
 * Builds the free-AR card strip from FreeAR.xml. It keeps the cards that XmlCards returns and
 * marks active, reverses their order, and creates at most ten FreeImg items, each holding a card's
 * AR id and model name. LoadTempFreeAR then reads each item's logo image in turn from its card
 * folder. It copies each image into arType and shows it on the item. IsPlay runs first, so the
 * first-play flags are set before any item is created.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.IO;

//加载自由AR的XML，一共10个
public class LoadingARpic : MonoBehaviour {

    private const int ShowCount = 10;
	
	public GameObject showObject;
	public GameObject tipsBtn;
	
	private WWW wwwdownload;
    private WWW _modelWWW;//卡模型的WWW
	
	
	
	private string[] freeImg;
	
	private string[] imgarray;
	private int[] arIDarray;
	private int downLoadID = 0;
	
	
	private GameObject[] objectArray;
	private int MaxID;
	
	void Start () {
		IsPlay();
		LoadMainPic();
	}
	
	void IsPlay()
	{
		int _num = 2;
		// Once HelloPlayer holds 2, later starts hide the tip button and leave the first-play
		// flags alone.
		if(PlayerPrefs.GetInt("HelloPlayer",0) != _num)
		{
			PlayerPrefs.SetInt("HelloPlayer",_num);
			tipsBtn.SetActive(true);
			GlobalManager.FirstPlay = true;
			CtrlMove.flagChange = true;
			CtrlMove.flagMove = true;
			CtrlMove.flagRotation = true;
		}
		else
		{
			tipsBtn.SetActive(false);
		}
	}

	//加载主显示的图片
	void LoadMainPic()
	{
		if(File.Exists(GlobalManager.datapath+"FreeAR.xml"))
		{
            XmlDocument _dom = new XmlDocument();
			
			_dom.LoadXml(File.ReadAllText(GlobalManager.datapath+"FreeAR.xml"));
			
			XmlNodeList xList = _dom.SelectSingleNode("root").ChildNodes;
			List<CardObj> cardList = new List<CardObj>();
			foreach (XmlNode node in xList) 
			{
				XmlElement ele = (XmlElement)node;
				int cardid = System.Convert.ToInt32(ele.GetAttribute("id"));
				if(XmlCards.GetCard(cardid)!=null)
				{
					if(XmlCards.GetCard(cardid).activeBool)
					{
						cardList.Add(XmlCards.GetCard(cardid));
					}
				}
				
			}
			// Reversing puts the last XML entries first, and only the first ShowCount of them get
			// items.
			cardList.Reverse();
			
			int tempCount=0;
			
			MaxID = cardList.Count;
			if(MaxID > ShowCount)
				MaxID = ShowCount;
						
			imgarray = new string[MaxID];
			arIDarray = new int[MaxID];
			objectArray = new GameObject[MaxID];
			int[] OrderArray = new int[MaxID];
			
			foreach(CardObj e in cardList)
			{
				if(tempCount>=ShowCount)
					break;
				// Example: card id 1203 gives logo card_logo_3.jpg and AR id 12.
				imgarray[tempCount] = "card_logo_"+e.cardid%100+".jpg";
				arIDarray[tempCount] = e.cardid/100;
				GameObject obj = Instantiate(Resources.Load("UIPrefabs/AR/FreeImg")) as GameObject;
				
				obj.transform.parent = this.transform;
				obj.GetComponent<LoadARfree>().arID = arIDarray[tempCount];
				obj.GetComponent<LoadARfree>().ModelName = e.modelName;
				
				
				// With FreeAR_Bool set, the first item's model opens by itself half a second
				// later.
				if(GlobalManager.FreeAR_Bool)
				{
					if(tempCount==0)
					{
						Invoke ("OpenAni",0.5f);
					}
				}
		
				obj.transform.localScale = new Vector3(1,1,1);
				
				objectArray[tempCount] = obj;
				tempCount++;
			}
			
			GetComponent<UIGrid>().repositionNow = true;
			
			if(MaxID>0)
			{
				StartCoroutine(LoadTempFreeAR(wwwdownload));
			}
			
			downLoadID = 0;
		}
	}
	
	private void OpenAni()
	{
		objectArray[0].GetComponent<LoadARfree>().FoundLoadModelID();
	}
	
	
	IEnumerator LoadTempFreeAR(WWW wwwdownload)
    {
    	string path = "file:///"+GlobalManager.datapath+"CsInfo/" +arIDarray[downLoadID] +"/" +imgarray[downLoadID];
		Debug.Log(path);
        wwwdownload = new WWW(path);
        yield return wwwdownload;
        // A failed read is only logged, and the chain still moves on to the next item.
        if (wwwdownload.error != null)
        {
            Debug.Log("文件出错");
        }
        else
        {
			DirectoryInfo tempdir = new DirectoryInfo(GlobalManager.datapath+"arType"); 
			if(!tempdir.Exists)
			{
				tempdir.Create();
			}
		    File.WriteAllBytes(GlobalManager.datapath+"arType/" + imgarray[downLoadID], wwwdownload.bytes);
            objectArray[downLoadID].transform.FindChild("Img").GetComponent<UITexture>().mainTexture = wwwdownload.texture;

            GlobalManager.resourceDestroy.Add(wwwdownload.texture);
        }
        downLoadID++;
        // Each read starts the next only after it finishes, so images load one at a time; after
        // the last one, GlobalManager.DestroyObject runs.
        if (downLoadID < MaxID)
        {
            StartCoroutine(LoadTempFreeAR(wwwdownload));
        }
        else
        {
            GlobalManager.DestroyObject();
        }
    }
}
