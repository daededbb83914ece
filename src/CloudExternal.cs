using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public static class CloudExternal
{
	#if UNITY_IOS && !UNITY_EDITOR_OSX
	[DllImport ("__Internal")]
	public extern static void InitializeCloudContainer(string containerId);

	[DllImport ("__Internal")]
	public extern static void AddRecordToCloud(string recordId,
											   string basePath,
											   string screenShotPath,
											   string displayName,
											   string dateStr,
											   string userId,
			                                       bool commit);

	[DllImport ("__Internal")]
	public extern static void DeleteRecordFromCloud(string recordID, bool commit);

	[DllImport ("__Internal")]
	public extern static void RequestAllRecordsFromCloudWithUser (string userId);
	#else
	//Obj-C plugin is only available for iPad
	#endif
}
