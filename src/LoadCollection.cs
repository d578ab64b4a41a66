/*
 * Keeps, in two static lists read by UICollection, the collection and category image files whose
 * server size differs from the local copy. Awake asks for the Collections listing.
 * UpdateCollectionData fills collectionFile, adds the finish marker and then asks for the CsType
 * listing, which UpdateTypeData turns into typeFile.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LoadCollection : MonoBehaviour
{
		public static List<string> collectionFile = new List<string>();
		public static List<string> typeFile = new List<string>();

		void Awake()
		{
				LoadData();
		}

		void Start()
		{
		}
	
		public void LoadData()
		{
				if (Game.socket.isConnected)
						HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/Collections", 4);
				else {
						// Offline there is nothing to compare, so only the finish marker goes in,
						// and code waiting for it can go on.
						collectionFile.Clear();
						collectionFile.Add("finish");
				}
		}

		public static void UpdateCollectionData(game.GMainMenu.Msg_20_1_ msg)
		{
				List<game.MFileObj> fileList = new List<game.MFileObj>();
				fileList.AddRange(msg.fileList);// hacks..  rather than storing a direct reference, this is a bit a safer way
				collectionFile = new List<string>();
				collectionFile.Clear();
				foreach (game.MFileObj fi in fileList) {
						// Only names with a dot count, so a real entry can never equal the dotless
						// finish marker; a name is kept when the sizes differ, for example 2048 on
						// the server against 1024 on disk.
						if (fi.name.Contains(".")) {
								if (fi.size != FileUtils.GetDirSize(GlobalManager.datapath + "Collections/" + fi.name))
										collectionFile.Add(fi.name);
						}
				}
				collectionFile.Add("finish");
				HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/CsType", 3);
		}

		public static void UpdateTypeData(game.GMainMenu.Msg_20_1_ msg)
		{
				List<game.MFileObj> fileList = new List<game.MFileObj>();
				fileList.AddRange(msg.fileList);// hacks..  rather than storing a direct reference, this is a bit a safer way
				typeFile = new List<string>();
				foreach (game.MFileObj fi in fileList) {
						if (fi.name.Contains(".")) {
								if (fi.size != FileUtils.GetDirSize(GlobalManager.datapath + "CsType/" + fi.name))					{										
										typeFile.Add(fi.name);
								}
						}
				}
		}		
}
