/*
 * Fills hotList and newList from Xml/ImagesTJ.xml. Each root child named "new" or "hot" adds the
 * integer inner text of each of its own children, and other children are skipped. Several groups
 * with the same name all add to one list, and LoadXml appends without clearing, so loading again
 * duplicates ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class XmlNewHot
{
		public static List<int> hotList = new List<int> ();
		public static List<int> newList = new List<int> ();

		public static void LoadXml ()
		{
				XmlDocument xmlDoc = new XmlDocument ();
				xmlDoc.XmlResolver = null;
				//预处理，转义xml文件里的&
				string test = File.ReadAllText (GlobalManager.datapath + "Xml/ImagesTJ.xml").Replace ("&", "&amp;");
				xmlDoc.LoadXml (test);
			
				XmlNodeList myXNodeList = xmlDoc.SelectSingleNode ("root").ChildNodes;
				foreach (XmlNode myXMLNode in myXNodeList) {
						XmlElement myXMLElement = (XmlElement)myXMLNode;
						if (myXMLElement.GetAttribute ("name") == "new") {
								XmlNodeList ids = myXMLNode.ChildNodes;
								foreach (XmlNode id in ids) {
										newList.Add (System.Convert.ToInt32 (id.InnerText));
								}
						}
						if (myXMLElement.GetAttribute ("name") == "hot") {
								XmlNodeList ids = myXMLNode.ChildNodes;
								foreach (XmlNode id in ids) {
										hotList.Add (System.Convert.ToInt32 (id.InnerText));
								}
						}
				}
		}
}
