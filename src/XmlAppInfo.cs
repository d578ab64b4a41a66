/*
 * Builds one AppInfoObj per child of root in Xml/AppInfo.xml into the shared appInfoList. GetObj
 * scans that list and returns the first entry with the id, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class XmlAppInfo
{
		public static List<AppInfoObj> appInfoList = new List<AppInfoObj> ();

		public static void LoadXml ()
		{
				XmlDocument xmlDoc = new XmlDocument ();
				// With no resolver, external DTDs or entities named in the file are not fetched.
				xmlDoc.XmlResolver = null;
				//预处理，转义xml文件里的&
				string test = File.ReadAllText (GlobalManager.datapath + "Xml/AppInfo.xml").Replace ("&", "&amp;");
				xmlDoc.LoadXml (test);
				XmlNodeList myXNodeList = xmlDoc.SelectSingleNode ("root").ChildNodes;
				foreach (XmlNode myXMLNode in myXNodeList) {
						XmlElement myXMLElement = (XmlElement)myXMLNode;
						AppInfoObj appInfoObj = new AppInfoObj ();
						// Every child must be an element with a numeric id. A comment node breaks
						// the cast, and a missing id gives an empty string that Convert.ToInt32
						// rejects.
						appInfoObj.id = System.Convert.ToInt32 (myXMLElement.GetAttribute ("id"));
						appInfoObj.logo = myXMLElement.GetAttribute ("logo");
						appInfoObj.title = myXMLElement.GetAttribute ("title");
						appInfoObj.content = myXMLElement.GetAttribute ("content");
						appInfoObj.updatetime = myXMLElement.GetAttribute ("updateTime");
						appInfoObj.url = myXMLElement.GetAttribute ("url");
			
						appInfoList.Add (appInfoObj);
				}
		}

		public static AppInfoObj GetObj (int _id)
		{
				foreach (AppInfoObj obj in appInfoList) {
						if (obj.id == _id) {
								return obj;
						}
				}
				return null;
		}
}
