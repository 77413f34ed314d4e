using UnityEngine;

public class PathHelper
{	
	public const string ConfigTableMd5FileName = "md5ConfigTable.dat";
	public const string ConfigTableDirectory = "AbConfig/";
	public const string PrefabDirectory = "StreamingAssets/ConfigData/";
	
	public static string GetStreamingAssetsFilePath()
	{
		return string.Format("{0}/", Application.streamingAssetsPath);
	}
	
		//we need user WWW  read the data.	
	//but we can not use WWW to download the data.
 	// because windows, linux system can not recognize the file://
	// so if we want to use WWW reads data, should use the prefixPath.
	public static string GetStreamingAssetsPath()
	{
		if(Application.isEditor)
			return "file://" + string.Format("{0}/", Application.streamingAssetsPath);
		
		return Application.streamingAssetsPath;
	}
}
