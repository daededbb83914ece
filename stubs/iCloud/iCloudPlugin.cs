// Stand-in for the native iCloud records plug-in behind CloudExternal: a folder under the data folder is the cloud
// container; answers come back by SendMessage to the "Cloud Interface" object, as the native plug-in's would.
using System;
using System.IO;
using UnityEngine;

public static class iCloudPlugin
{
    const string CallbackObject = "Cloud Interface";

    static string Container { get { return Path.Combine(Application.persistentDataPath, "iCloud"); } }

    static string RecordFolder(string userId, string recordId) { return Path.Combine(Container, userId ?? "", recordId); }

    static void Send(string method, string msg)
    {
        GameObject go = GameObject.Find(CallbackObject);
        if (go != null) go.SendMessage(method, msg);
    }

    public static void InitializeCloudContainer(string containerId)
    {
        Directory.CreateDirectory(Container);
        Send("CloudContainerInitializationSucceeded", containerId);
    }

    public static void AddRecordToCloud(string recordId, string basePath, string screenShotPath, string displayName, string dateStr, string userId, bool commit)
    {
        string folder = RecordFolder(userId, recordId);
        Directory.CreateDirectory(folder);
        if (File.Exists(basePath)) File.Copy(basePath, Path.Combine(folder, "game.skyscraper"), true);
        if (File.Exists(screenShotPath)) File.Copy(screenShotPath, Path.Combine(folder, "screen.png"), true);
        var record = new JSONObject(JSONObject.Type.OBJECT);
        record.AddField("DisplayName", displayName);
        record.AddField("RecordId", recordId);
        record.AddField("ModificationDate", dateStr);
        File.WriteAllText(Path.Combine(folder, "record.json"), record.ToString());
        Send("RecordSavedToCloudSuccessfully", recordId);
    }

    public static void DeleteRecordFromCloud(string recordID, bool commit)
    {
        if (!Directory.Exists(Container)) return;
        foreach (string user in Directory.GetDirectories(Container))
        {
            string folder = Path.Combine(user, recordID);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    public static void RequestAllRecordsFromCloudWithUser(string userId)
    {
        try
        {
            string userFolder = Path.Combine(Container, userId ?? "");
            Directory.CreateDirectory(userFolder);
            foreach (string folder in Directory.GetDirectories(userFolder))
            {
                var record = new JSONObject(File.ReadAllText(Path.Combine(folder, "record.json")));
                record.AddField("File", Path.Combine(folder, "game.skyscraper"));
                record.AddField("ScreenShot", Path.Combine(folder, "screen.png"));
                Send("AddRecord", record.ToString());
            }
        }
        catch (Exception e)
        {
            Send("RequestAllFailed", e.Message);
            return;
        }
        Send("RequestAllFinishedSuccessfully", userId);
    }
}
