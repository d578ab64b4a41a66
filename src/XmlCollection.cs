/*
 * Loads the collection catalogue from Xml/Images.xml into collectionList, then fills each entry's
 * description from Xml/CsDesc.xml. The query helpers filter that list in file order: by
 * XmlNewHot's new and hot id lists, by imgtype, by keyword, or by card state in XmlCards, where a
 * card's collection is its id / 100. Those lists must be loaded before the matching queries return
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class XmlCollection
{
	public static List<CollectionObj> collectionList = new List<CollectionObj>();
	
	public static void LoadXml (){
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		//预处理，转义xml文件里的&
		string test = File.ReadAllText(GlobalManager.datapath + "Xml/Images.xml").Replace("&","&amp;");
		xmlDoc.LoadXml(test);
		
		XmlNodeList myXNodeList = xmlDoc.SelectSingleNode("root").ChildNodes;
		foreach(XmlNode myXMLNode in myXNodeList){
			XmlElement myXMLElement = (XmlElement)myXMLNode;
			CollectionObj csObj = new CollectionObj();
			csObj.id = System.Convert.ToInt32(myXMLElement.GetAttribute("id"));
			csObj.logo = myXMLElement.GetAttribute("logo");
			csObj.name = myXMLElement.GetAttribute("name");
			csObj.imgtype = System.Convert.ToInt32(myXMLElement.GetAttribute("imgtype"));
			csObj.pnum = myXMLElement.GetAttribute("pnum");
			csObj.size = myXMLElement.GetAttribute("size");
			csObj.enname = myXMLElement.GetAttribute("enname");
			csObj.keyword = myXMLElement.GetAttribute("keyword");

			collectionList.Add(csObj);
		}
		//读取描述xml文件
		LoadCsDescXml();
	}

	public static CollectionObj GetCsInfo(int _id){
		foreach(CollectionObj obj in collectionList){
			if(obj.id == _id){
				return obj;
			}
		}
		return null;
	}

	public static List<CollectionObj> GetHotCollections(){
		List<CollectionObj> objList = new List<CollectionObj>();
		foreach(CollectionObj csObj in collectionList){
			if(XmlNewHot.hotList.Contains(csObj.id)){
				objList.Add(csObj);
			}
		}
		return objList;
	}
	
	/// <summary>
	/// A collection is listed once if any of its cards is active; the Contains check stops a second
	/// active card from adding it again.
	/// </summary>
	public static List<CollectionObj> GetMyCollections(){
		List<CollectionObj> objList = new List<CollectionObj>();
		foreach(CollectionObj csObj in collectionList){
			foreach(CardObj cardObj in XmlCards.GetCardsInfo(csObj.id)){
				if(cardObj.activeBool && !(objList.Contains(csObj))){
					objList.Add(csObj);
				}
			}
		}
		return objList;
	}

	public static List<CollectionObj> GetNewCollections(){
		List<CollectionObj> objList = new List<CollectionObj>();
		foreach(CollectionObj csObj in collectionList){
			if(XmlNewHot.newList.Contains(csObj.id)){
				objList.Add(csObj);
			}
		}
		return objList;
	}

	public static List<CollectionObj> GetOneCateCollections(int _typeID){
		List<CollectionObj> objList = new List<CollectionObj>();
		foreach(CollectionObj csObj in collectionList){
			if(csObj.imgtype == _typeID){
				objList.Add(csObj);
			}
		}
		return objList;
	}
	
	/// <summary>
	/// string.Contains is ordinal and case-sensitive. An empty keyword matches every collection,
	/// and a null one throws.
	/// </summary>
	public static List<CollectionObj> GetSearchCollections(string _keyword){
		List<CollectionObj> objList = new List<CollectionObj>();
		foreach(CollectionObj csObj in collectionList){
			if(csObj.keyword.Contains(_keyword)){
				objList.Add(csObj);
			}
		}
		return objList;
	}

	/// <summary>
	/// True if any loaded card of the collection is active; with no cards loaded it is false.
	/// </summary>
	public static bool IsActive(int _csid){
		foreach(CardObj obj in XmlCards.cardsList){
			if(obj.cardid/100 == _csid && obj.activeBool){
				return true;
			}
		}
		return false;
	}

	public static bool IsFree(int _csid){
		foreach(CardObj obj in XmlCards.cardsList){
			if(obj.cardid/100 == _csid && obj.freeBool){
				return true;
			}
		}
		return false;
	}
	
	//读取图片集描述xml格式文件 UTF-8
	public static void LoadCsDescXml (){
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(GlobalManager.datapath + "Xml/CsDesc.xml");
		
		XmlNodeList myXNodeList = xmlDoc.SelectSingleNode("root").ChildNodes;
		foreach(XmlNode myXMLNode in myXNodeList){
			XmlElement myXMLElement = (XmlElement)myXMLNode;
			foreach(CollectionObj csObj in collectionList){
				if(csObj.id == System.Convert.ToInt32(myXMLElement.GetAttribute("id"))){
					csObj.csDesc = myXMLElement.GetAttribute("text");
				}
			}
		}
	}

}
