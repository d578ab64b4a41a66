/*
 * Measures and prunes files on disk: GetDirSize sums file lengths under a path, and DeleteFile
 * removes the files that a caller has not listed to keep.
 */
using System.Collections.Generic;
using System.IO;
/// <summary>
///获取文件夹的总大小
/// </summary>
public class FileUtils
{

	public FileUtils ()
	{
	}

	/// <summary>
	/// 获取文件夹的大小
	/// </summary>
	/// <returns>The dir size.</returns>
	/// <param name="path">Path.</param>
	public static long GetDirSize(string path)
	{
		//判断文件夹是否存在，如果存在则执行if里的代码
		if (Directory.Exists(path))
		{
			string[] fileNames = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
			// 计算文件夹的总大小
			long size = 0;
			foreach (string fileName in fileNames)
			{
				FileInfo info = new FileInfo(fileName);
				size = size + info.Length;
			}
			
			//返回文件夹总的大小
			return size;
			
		} else if (File.Exists(path)) {
			FileInfo f=new FileInfo(path);
			return f.Length;
		}
		// A path that is neither an existing folder nor an existing file yields 0.
		return 0;
	}
	public static void DeleteFile(List<string> _filepaths,string _dir){
		DirectoryInfo di=new DirectoryInfo(_dir);
		FileInfo[] files = di.GetFiles();
		foreach(FileInfo f in files){
			// Compares bare names such as a.txt, not full paths, and looks only at the top folder,
			// not its subfolders.
			if(!_filepaths.Contains(f.Name)){
				f.Delete();
			}
		}
		
	}
}
