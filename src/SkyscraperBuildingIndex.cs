/*
 * Keeps an ordered in-memory list of the current user's saved buildings and stores it as a JSON
 * array of name and gameId pairs in a per-user index file in the cloud documents folder. Most
 * accessors load the list lazily on first use, and load drops any entry whose serialized building
 * file no longer exists. Adding, reordering and removing records change only memory until save
 * writes the index; copyGame and removal with cleanup also copy or delete building files directly.
 * The index file's write time is remembered so that indexFileHasBeenUpdated can detect changes
 * made elsewhere. After a failed read, the next save merges the records instead of overwriting the
 * index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;

public static class SkyscraperBuildingIndex
{
	public const string INDEX_FILENAME = "index-";
	public const string INDEX_FILETYPE = ".dat";
	public const string SCREENSHOT_APPEND = "_screen";
	public const string SCREENSHOT_APPEND_EXT = SCREENSHOT_APPEND + ".png";
	public const string META_INFO_FOLDER = "metaBuildings";
	public const string META_INFO_APPEND = "_meta";
	public const string META_INFO_APPEND_EXT = META_INFO_APPEND + ".building";

	/// <summary>
	/// One index entry. save writes only name and buildingIdentifier, so after a reload
	/// modificationDate is the default value and savedToCloud is false.
	/// </summary>
	public class FileRecord
	{
		public string name;
		public string buildingIdentifier;
		public System.DateTime modificationDate;
		public bool savedToCloud;

		public FileRecord(string name, string buildingIdentifier)
		{
			this.name = name;
			this.buildingIdentifier = buildingIdentifier;
			this.savedToCloud = false;
		}
	}

	/// <summary>
	/// Null until load runs; index 0 is the front (see moveGameToFront). unload sets it back to
	/// null so the next accessor reloads it from disk.
	/// </summary>
	static List<FileRecord> _fileRecords;
	/// <summary>
	/// Last write time of the index file as seen by ReadIndex or WriteIndex;
	/// indexFileHasBeenUpdated compares against it.
	/// </summary>
	static System.DateTime _modificationDate;
	/// <summary>
	/// Set by ReadIndex when reading threw; save then merges with the file instead of overwriting
	/// it.
	/// </summary>
	static bool _indexReadFailed;

	public static int gameCount
	{
		get
		{
			if (_fileRecords == null) load();
			return _fileRecords.Count;
		}
	}

	public static string formatScreenshotFilenameFromId(string gameId)
	{
		return gameId + SCREENSHOT_APPEND_EXT;
	}

	public static string formatMetaInfoFilenameFromId(string gameId)
	{
		return gameId + META_INFO_APPEND_EXT;
	}

	public static string metaInfoFolder()
	{
		// The folder is created on demand, so callers can write meta files without checking that
		// it exists.
		string docsFolder = iosCloudDocumentsPath();
		string metaFolder = Path.Combine(docsFolder, META_INFO_FOLDER);
		if(!Directory.Exists(metaFolder))
		{
			Directory.CreateDirectory(metaFolder);
		}
		return metaFolder;
	}

	public static string iosCloudDocumentsPath()
	{
		return External.DashboardCloudDocumentsPath();
	}

	public static FileRecord addOrUpdateGame(string name, string gameId, System.DateTime modificationDate, bool savedToCloud , int index = -1)
	{
		// An existing record keeps its position and only its name changes; index is used only when
		// the id is new.
		FileRecord fileRecord = fileRecordForID(gameId);
		if(fileRecord != null)
		{
			//game has already added
			fileRecord.name = name;
		}
		else
		{
			fileRecord = addGame(name, gameId, index);
		}
		fileRecord.modificationDate = modificationDate;
		fileRecord.savedToCloud = savedToCloud;

		return fileRecord;
	}

	/// <summary>
	/// Duplicates a building under a fresh GUID: copies its serialized file and its screenshot,
	/// then appends a record for the copy, in memory only. File.Copy throws if a source is missing
	/// or a destination already exists.
	/// </summary>
	public static FileRecord copyGame(string name, string gameId)
	{

		string cloudPath = iosCloudDocumentsPath();
		string screenshotPath = TBCameraScreenshot.screenshotFolder();
		string oldScreenshot = Path.Combine(screenshotPath, gameId+SCREENSHOT_APPEND_EXT);
		string oldPath = Path.Combine(cloudPath, gameId+"."+SkyscraperSerializer.SERIALIZED_FILE_EXT);

		string id = System.Guid.NewGuid().ToString();
		string newFilepath = Path.Combine(cloudPath, id + "."+SkyscraperSerializer.SERIALIZED_FILE_EXT);
		File.Copy(oldPath, newFilepath);
		string newScreenshotPath = Path.Combine(screenshotPath, id+SCREENSHOT_APPEND_EXT);
		File.Copy(oldScreenshot, newScreenshotPath);
		return addGame(name, id);
	}

	public static void CopyFileToClipboard(string name, string gameId)
	{
		string cloudPath = iosCloudDocumentsPath();
		string oldPath = Path.Combine(cloudPath, gameId+"."+SkyscraperSerializer.SERIALIZED_FILE_EXT);
		string contents = File.ReadAllText(oldPath);
		Debug.Log("COPIED TEXT");
		Debug.Log(contents);
		External.DashboardSetClipboard(contents);
	}

	/// <summary>
	/// With index -1 the record is appended; otherwise it is inserted at that position and later
	/// entries shift. List.Insert throws for an index above Count, and duplicate ids are not
	/// checked.
	/// </summary>
	public static FileRecord addGame(string name, string gameId, int index = -1)
	{
		if(_fileRecords == null) 
		{
			load();
		}
		FileRecord fileRecord = new FileRecord(name, gameId);
		if(index == -1)
		{
			_fileRecords.Add(fileRecord);
		}
		else
		{
			_fileRecords.Insert(index, fileRecord);
		}

		return fileRecord;
	}

	public static FileRecord addGame(FileRecord record, int index = -1)
	{
		if(_fileRecords == null) 
		{
			load();
		}
		if(index == -1)
		{
			_fileRecords.Add(record);
		}
		else
		{
			_fileRecords.Insert(index, record);
		}

		return record;
	}

	/// <summary>
	/// Removes the entry and, when cleanUpFiles is set, deletes its serialized file and its meta
	/// file; the screenshot stays. An out-of-range index returns false. This method does not load
	/// the list first.
	/// </summary>
	public static bool removeRecordAtIndex(int index, bool cleanUpFiles = true)
	{
		if(index >= 0 && index < _fileRecords.Count)
		{
			string gameFileName = _fileRecords[index].buildingIdentifier;
			_fileRecords.RemoveAt(index);

			//delete auto save model and meta info
			if(cleanUpFiles)
			{
				string docsFolder = iosCloudDocumentsPath();
				string autoSavePath = Path.Combine(docsFolder, gameFileName+"."+SkyscraperSerializer.SERIALIZED_FILE_EXT);

				string metaInfoPath = Path.Combine(metaInfoFolder(), gameFileName+META_INFO_APPEND_EXT);
				File.Delete(autoSavePath);
				File.Delete(metaInfoPath);
			}

			return true;
		}
		return false;
	}

	public static bool removeRecord(string gameId, bool cleanUpFiles = true)
	{
		if(_fileRecords == null) 
		{
			load();
		}
		bool success = false;
		// The loop stops at the first match, so only one record is removed even when ids repeat.
		for(int i =0; !success && i < _fileRecords.Count; i++)
		{
			if(_fileRecords[i].buildingIdentifier == gameId)
			{
				success = removeRecordAtIndex(i, cleanUpFiles);
			}
		}
		return success;
	}

	public static FileRecord fileRecordAtIndex(int index)
	{
		if(_fileRecords == null) 
		{
			load();
		}
		if(index >= 0 && index < _fileRecords.Count)
		{
			return _fileRecords[index];
		}
		return null;
	}

	public static FileRecord fileRecordForID(string gameId)
	{
		if(_fileRecords == null) 
		{
			load();
		}
		for(int i=0; i < _fileRecords.Count; i++)
		{
			if(_fileRecords[i].buildingIdentifier == gameId)
			{
				return _fileRecords[i];
			}
		}
		return null;
	}

	public static bool gameIDExists(string gameId)
	{
		if(_fileRecords == null) 
		{
			load();
		}
		for(int i=0; i < _fileRecords.Count; i++)
		{
			if(_fileRecords[i].buildingIdentifier == gameId)
			{
				return true;
			}
		}
		return false;
	}

	public static void load()
	{
		// The list is replaced before reading, so records held only in memory are discarded; save
		// keeps its own reference to them for that reason.
		_fileRecords = new List<FileRecord>();

		JSONObject obj = ReadIndex();

		List<JSONObject> array = obj.list;
		for(int i =0; array != null && i < array.Count; i++)
		{
			JSONObject name = array[i]["name"];
			JSONObject gameId = array[i]["gameId"];
			// Entries missing either field, or whose building file is absent, are skipped, so a
			// reload can shrink the list.
			if(name != null && gameId != null && SkyscraperDeserializer.fileExists(gameId.str))
			{
				_fileRecords.Add(new FileRecord(name.str, gameId.str));
			}
		}
	}

	public static void unload()
	{
		_fileRecords = null;
	}

	public static void save()
	{
		if(_indexReadFailed)
		{
			// The last read failed: read the index again and keep this session's records in it,
			// rather than overwrite it with them alone or drop them.
			List<FileRecord> pending = _fileRecords;
			load();
			// If the read fails again, the in-memory list is restored and nothing is written, so
			// an unreadable index is left untouched.
			if(_indexReadFailed)
			{
				_fileRecords = pending;
				return;
			}
			// Example: memory holds [A,B,C] and the reload gives [B,D]. A goes in at 0, giving
			// [A,B,D]; B is skipped; C goes in at min(2,3)=2, giving [A,B,C,D].
			for(int i = 0; i < pending.Count; i++)
			{
				if(!gameIDExists(pending[i].buildingIdentifier))
					_fileRecords.Insert(Mathf.Min(i, _fileRecords.Count), pending[i]);
			}
		}

		JSONObject obj = new JSONObject(JSONObject.Type.ARRAY);
		// Only name and gameId are written for each record.
		for(int i =0; i < _fileRecords.Count; i++)
		{
			FileRecord record = _fileRecords[i];
			JSONObject recordObj = new JSONObject(JSONObject.Type.OBJECT);
			recordObj.AddField("name", record.name);
			recordObj.AddField("gameId", record.buildingIdentifier);
			obj.Add(recordObj);
		}

		WriteIndex(obj.ToString());
	}

	/// <summary>
	/// Removes the record without deleting its files, then puts the same record object back in at
	/// index 0.
	/// </summary>
	public static void moveGameToFront(string gameIdentifier)
	{
		if(gameIDExists(gameIdentifier))
		{
			FileRecord record = fileRecordForID(gameIdentifier);
			removeRecord(gameIdentifier, false);
			addGame(record, 0);
		}
	}



	#region Cloud reading and writing

	private static void WriteIndex(string currentIndex)
	{
		string docsFolder = iosCloudDocumentsPath();
		// The index file name is the prefix, then the user identifier, then the .dat extension.
		string path = Path.Combine(docsFolder, INDEX_FILENAME+NavigationState.userIdentifier+INDEX_FILETYPE);
		using(StreamWriter outfile = new StreamWriter (path))
		{
			outfile.Write(currentIndex);
			outfile.Close();
		}
		// Recording the write time here stops this process's own save from counting as an outside
		// update.
		_modificationDate = File.GetLastWriteTime(path);
	}

	public static bool indexFileHasBeenUpdated(bool checkIndividualFiles)
	{
		string docsFolder = iosCloudDocumentsPath();
		string path = Path.Combine(docsFolder, INDEX_FILENAME+NavigationState.userIdentifier+INDEX_FILETYPE);

		if(File.Exists(path))
		{
			System.DateTime creationDate = File.GetLastWriteTime(path);
			// Any difference in write time counts as an update. After a failed read the stored
			// date is the default, so an existing file reports as updated.
			if(_modificationDate != creationDate)
			{
				return true;
			}
			else if(checkIndividualFiles)
			{
				for(int i=0; _fileRecords != null && i < _fileRecords.Count; i++)
				{
					FileRecord record = _fileRecords[i];
					if(!SkyscraperDeserializer.fileExists(record.buildingIdentifier))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public static bool allFilesExist()
	{
		for(int i=0; _fileRecords != null && i < _fileRecords.Count; i++)
		{
			FileRecord record = _fileRecords[i];
			if(!SkyscraperDeserializer.fileExists(record.buildingIdentifier))
			{
				return false;
			}
		}
		return true;
	}

	private static JSONObject ReadIndex()
	{
		_indexReadFailed = false;
		try
		{
			string docsFolder = iosCloudDocumentsPath();
			string path = Path.Combine(docsFolder, INDEX_FILENAME+NavigationState.userIdentifier+INDEX_FILETYPE);	
			// A missing index file is treated as an empty list, not as a failure.
			if(File.Exists(path))
			{
				_modificationDate = File.GetLastWriteTime(path);
				StreamReader txt = new StreamReader(path);
				string contents = txt.ReadToEnd();
				txt.Close();
				return new JSONObject(contents);
			}
			//otherwise return a new json array
			return new JSONObject(JSONObject.Type.ARRAY);
		}
		catch(System.Exception)
		{
			// An exception while reading gives an empty list, marks the failure for save, and
			// clears the stored date.
			_indexReadFailed = true;
			_modificationDate = default(System.DateTime);
			return new JSONObject(JSONObject.Type.ARRAY);
		}
	}
	#endregion



}
