/*
 * Reads Xml/AppInfo.xml and returns the url attribute of the last child of root, since each child
 * overwrites the value before it. If root has no children, or the last child has no url, the
 * result is an empty string.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class XmlGetUrl
{
		public XmlGetUrl ()
		{
		}
	
		public static string LoadXml ()
		{
				string url = string.Empty;
		
				XmlDocument xmlDoc = new XmlDocument ();
				xmlDoc.XmlResolver = null;
				//预处理，转义xml文件里的&
				string test = File.ReadAllText (GlobalManager.datapath + "Xml/AppInfo.xml").Replace ("&", "&amp;");
				xmlDoc.LoadXml (test);
			
				XmlNodeList myXNodeList = xmlDoc.SelectSingleNode ("root").ChildNodes;
				foreach (XmlNode myXMLNode in myXNodeList) {
						XmlElement myXMLElement = (XmlElement)myXMLNode; 
						url = myXMLElement.GetAttribute ("url");
				}
				return url;
		}
}
