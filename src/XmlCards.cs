/*
 * Keeps the card catalogue from Xml/Cards.xml in cardsList and a saved list of free AR cards in
 * FreeAR.xml. A card's collection is its id divided by 100, so card 1203 belongs to collection 12;
 * GetCardsInfo, DelFreeAR and XmlCollection rely on that. AddFreeAR and DelFreeAR write FreeAR.xml
 * as root/e elements with id and order attributes. freeBool and activeBool are read here but not
 * set by this class.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class XmlCards
{

		public static List<CardObj> cardsList = new List<CardObj> ();

		/// <summary>
		/// Appends to cardsList without clearing it, so each call adds every card again.
		/// </summary>
		public static void LoadXml ()
		{
				XmlDocument xmlDoc = new XmlDocument ();
				xmlDoc.XmlResolver = null;
				//预处理，转义xml文件里的&
				string test = File.ReadAllText (GlobalManager.datapath + "Xml/Cards.xml").Replace ("&", "&amp;");
				xmlDoc.LoadXml (test);
			
				XmlNodeList myXNodeList = xmlDoc.SelectSingleNode ("root").ChildNodes;
				foreach (XmlNode myXMLNode in myXNodeList) {
						XmlElement myXMLElement = (XmlElement)myXMLNode;
						CardObj cardObj = new CardObj ();
						cardObj.cardid = System.Convert.ToInt32 (myXMLElement.GetAttribute ("id"));
						cardObj.cardName = myXMLElement.GetAttribute ("name");
						cardObj.modelName = myXMLElement.GetAttribute ("modelname");
						// fmcode is optional: an absent or empty attribute leaves -1.
						int tmp = -1;
						if (myXMLElement.GetAttribute ("fmcode") != string.Empty) {
								tmp = System.Convert.ToInt32 (myXMLElement.GetAttribute ("fmcode"));
						}
						cardObj.fmCode = tmp;
						cardObj.imgTarget = myXMLElement.GetAttribute ("imgTarget");
						cardsList.Add (cardObj);
				}
		}


		/// <summary>
		/// Returns, in file order, the cards whose id / 100 equals _csid. An unknown collection
		/// gives an empty list, never null.
		/// </summary>
		public static List<CardObj> GetCardsInfo (int _csid)
		{
				List<CardObj> list = new List<CardObj> ();
				foreach (CardObj obj in cardsList) {
						if (obj.cardid / 100 == _csid) {
								list.Add (obj);
						}
				}
				return list;
		}

		public static CardObj GetCard (int _cardid)
		{
				foreach (CardObj obj in cardsList) {
						if (obj.cardid == _cardid)
								return obj;
				}
				return null;
		}

		public static bool IsFree (int _cardid)
		{
				foreach (CardObj obj in cardsList) {
						if (obj.cardid == _cardid && obj.freeBool) {
								return true;
						}
				}
				return false;
		}

		//添加免费AR图片
		public static void AddFreeAR (int _cardID, int orderId)
		{
				XmlDocument doc = new XmlDocument ();
				doc.XmlResolver = null;
				XmlNode rootNode;
				// A missing file starts a fresh document, and the AppendChild below attaches its
				// root.
				if (File.Exists (GlobalManager.datapath + "FreeAR.xml")) {
						doc.LoadXml (File.ReadAllText (GlobalManager.datapath + "FreeAR.xml"));
						rootNode = doc.SelectSingleNode ("root");
				} else {
						rootNode = doc.CreateElement ("root");
				}
				//是否包含
				foreach (XmlNode node in rootNode.ChildNodes) {
						XmlElement ele = (XmlElement)node;
						if (ele.GetAttribute ("id") == _cardID.ToString ()) {
								rootNode.RemoveChild (node);
								break;
						}
				}
		
				XmlNode myNode = doc.CreateElement ("e");
				XmlAttribute at1 = doc.CreateAttribute ("id");
				at1.Value = _cardID.ToString ();
				XmlAttribute at2 = doc.CreateAttribute ("order");
				at2.Value = orderId.ToString ();
				myNode.Attributes.Append (at1);
				myNode.Attributes.Append (at2);
				rootNode.AppendChild (myNode);
				doc.AppendChild (rootNode);
				doc.Save (GlobalManager.datapath + "FreeAR.xml");

		}

		/// <summary>
		/// Rebuilds FreeAR.xml from the entries whose ids are not cards of collection _csID,
		/// copying only id and order. With _csID 3, entries for any loaded card from 300 to 399 are
		/// dropped. Each entry needs a numeric id, and the file is written only if something was
		/// dropped.
		/// </summary>
		public static void DelFreeAR (int _csID)
		{
				//是否包含
				if (File.Exists (GlobalManager.datapath + "FreeAR.xml")) {
						XmlDocument newDoc = new XmlDocument ();
						XmlDocument oldDoc = new XmlDocument ();
						oldDoc.XmlResolver = null;
						oldDoc.LoadXml (File.ReadAllText (GlobalManager.datapath + "FreeAR.xml"));
						XmlNode rootNodeOld = oldDoc.SelectSingleNode ("root");
						XmlNode rootNodeNew = newDoc.CreateElement ("root");
			
						List<int> ids = new List<int> ();
						foreach (CardObj card in GetCardsInfo(_csID)) {
								ids.Add (card.cardid);
						}
			
						bool havebool = false;
						foreach (XmlNode node in rootNodeOld.ChildNodes) {
								XmlElement ele = (XmlElement)node;
								if (ids.Contains (System.Convert.ToInt32 (ele.GetAttribute ("id")))) {
										havebool = true;
								} else {
										XmlNode myNode = newDoc.CreateElement ("e");
										XmlAttribute at1 = newDoc.CreateAttribute ("id");
										at1.Value = ele.GetAttribute ("id");
										XmlAttribute at2 = newDoc.CreateAttribute ("order");
										at2.Value = ele.GetAttribute ("order");
										myNode.Attributes.Append (at1);
										myNode.Attributes.Append (at2);
										rootNodeNew.AppendChild (myNode);
								}
						}
						if (havebool) {
								newDoc.AppendChild (rootNodeNew);
								newDoc.Save (GlobalManager.datapath + "FreeAR.xml");
						}
				}
		}
}
