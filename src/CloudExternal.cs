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
	//Obj-C plugin is only available for iPad; elsewhere the calls go to the stand-in iCloudPlugin
	public static void InitializeCloudContainer(string containerId) { iCloudPlugin.InitializeCloudContainer(containerId); }
	public static void AddRecordToCloud(string recordId, string basePath, string screenShotPath, string displayName, string dateStr, string userId, bool commit) { iCloudPlugin.AddRecordToCloud(recordId, basePath, screenShotPath, displayName, dateStr, userId, commit); }
	public static void DeleteRecordFromCloud(string recordID, bool commit) { iCloudPlugin.DeleteRecordFromCloud(recordID, commit); }
	public static void RequestAllRecordsFromCloudWithUser(string userId) { iCloudPlugin.RequestAllRecordsFromCloudWithUser(userId); }
	#endif
}
