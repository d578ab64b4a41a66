/*
 * Loads image categories from Xml/ImageType.xml into xmltype and answers lookups by id. GetTypeObj
 * returns the first matching TypeObj or null, and GetName and GetEnName return that entry's name
 * or enname.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Linq;

public class XmlType
{

		public static List<TypeObj> xmltype = new List<TypeObj> ();

		public static void LoadXml ()
		{
				XmlDocument xmlDoc = new XmlDocument ();
				xmlDoc.XmlResolver = null;
				//预处理，转义xml文件里的&
				string test = File.ReadAllText (GlobalManager.datapath + "Xml/ImageType.xml").Replace ("&", "&amp;");
				xmlDoc.LoadXml (test);
			
				XmlNodeList myXNodeList = xmlDoc.SelectSingleNode ("root").ChildNodes;
				foreach (XmlNode myXMLNode in myXNodeList) {
						XmlElement myXMLElement = (XmlElement)myXMLNode;
						TypeObj typeObj = new TypeObj ();
						// A missing or non-numeric id makes Convert.ToInt32 throw and stops the
						// load partway, leaving the earlier entries in xmltype.
						typeObj.id = System.Convert.ToInt32 (myXMLElement.GetAttribute ("id"));
						typeObj.logo = myXMLElement.GetAttribute ("logo");
						typeObj.namelogo = myXMLElement.GetAttribute ("namelogo");
						typeObj.name = myXMLElement.GetAttribute ("name");
						typeObj.enname = myXMLElement.GetAttribute ("enname");
			
						xmltype.Add (typeObj);
				}
		}

		/// <summary>
		/// A linear scan in file order, so with duplicate ids the first one loaded wins.
		/// </summary>
		public static TypeObj GetTypeObj (int _id)
		{
				foreach (TypeObj obj in xmltype) {
						if (obj.id == _id) {
								return obj;
						}
				}
				return null;
		}


		/// <summary>
		/// An unknown id gives null, as GetTypeObj does.
		/// </summary>
		public static string GetName (int _objectid)
		{
				// The ?. operator turns FirstOrDefault's null into a null result instead of
				// throwing.
				return xmltype.FirstOrDefault (glist => glist.id == _objectid)?.name;
		}

		public static string GetEnName (int _objectid)
		{
				return xmltype.FirstOrDefault (glist => glist.id == _objectid)?.enname;
		}
}
