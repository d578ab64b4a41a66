/*
 * Keeps this object alive across scene loads and, when it wakes, makes sure seven folders exist
 * under the persistent data path, so later file writes into them have a place to go.
 */
using UnityEngine; 
using System.IO;

public class DontDestroy : MonoBehaviour 
{ 
    void Awake() 
    { 
		DontDestroyOnLoad( this ); 
      	//创建目录
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath+"/CsType");
		// Create runs only when the folder is absent, and the same check repeats for each folder
		// below.
		if( !dir.Exists )
		{
			dir.Create();
		}	
		
		dir = new DirectoryInfo(Application.persistentDataPath+"/Collections");
		if( !dir.Exists )
		{
			dir.Create();
		}	
		
		dir = new DirectoryInfo(Application.persistentDataPath+"/Xml");
		if( !dir.Exists )
		{
			dir.Create();
		}	
		dir = new DirectoryInfo(Application.persistentDataPath+"/CsInfo");
		if( !dir.Exists )
		{
			dir.Create();
		}	
		
		dir = new DirectoryInfo(Application.persistentDataPath+"/MainMenu");
		if( !dir.Exists )
		{
			dir.Create();
		}	
		
		dir = new DirectoryInfo(Application.persistentDataPath+"/Message");
		if( !dir.Exists )
		{
			dir.Create();
		}
		
		dir = new DirectoryInfo(Application.persistentDataPath+"/Pictures");
		if( !dir.Exists )
		{
			dir.Create();
		}
    } 
} 
