using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Globalization;

public class CloudInterface : MonoBehaviour {

	/*
	 * For the record, CloudInterface is a singleton to force it to mimic static methods
	 * It is implemented as a monobehavior.
	 */
	private static CloudInterface _instance = null;
	public static CloudInterface instance
	{
		get 
		{
			if (_instance == null)
			{
				GameObject go = new GameObject();
				go.name = "Cloud Interface";
				_instance = go.AddComponent<CloudInterface>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	private List<string> _fetchedGameIds = new List<string>();

	//asks to pull all the cloud records into the local index
	//should be run on startup only after the user has logged in 
	public void requestAllRecords( string userId ){
		_fetchedGameIds.Clear();
		CloudExternal.RequestAllRecordsFromCloudWithUser( userId );
	}

	// Callback and field names come from Native SDK and should be kept in CamelCase to ensure Unity message can find it

	private void CloudContainerInitializationSucceeded( string msg ){
	}

	private void CloudContainerInitializationFailed( string msg )
	{
	}

	private void RequestAllFailed( string msg )
	{
	}

	private void AddRecord( string msg )
	{
		JSONObject fileRecord = new JSONObject( msg );

		if ( fileRecord.type != JSONObject.Type.NULL )
		{
			JSONObject name = fileRecord["DisplayName"];
			JSONObject fileLoc = fileRecord["File"];
			JSONObject screenShotLoc = fileRecord["ScreenShot"];
			JSONObject recordID = fileRecord["RecordId"];
			JSONObject modificationDate = fileRecord["ModificationDate"];

			if ( name != null && fileLoc != null && screenShotLoc != null && recordID != null && modificationDate != null )
			{
				DateTime modDate = DateTime.ParseExact( modificationDate.str, 
				                      "yyyy-MM-dd_HH-mm-ss", 
				                      CultureInfo.InvariantCulture);

				string gameId = recordID.str;

				string srcSkyscraperDocPath = fileLoc.str;
				string srcPngDocPath = screenShotLoc.str;

				string destSkyscraperDocFolder = SkyscraperBuildingIndex.iosCloudDocumentsPath();
				string destPngScreenshotFolder = TBCameraScreenshot.screenshotFolder();

				// get the paths (screenshot will be '[gameid]_screen.png'
				string pngScreenshotDestPath = Path.Combine( destPngScreenshotFolder, gameId + "_screen.png" );
				string destSkyscraperDocPath = Path.Combine( destSkyscraperDocFolder, gameId + ".skyscraper" );

				// move the files
				File.Copy( srcSkyscraperDocPath, destSkyscraperDocPath, true );
				File.Copy( srcPngDocPath, pngScreenshotDestPath, true );

				SkyscraperBuildingIndex.addOrUpdateGame( name.str, gameId, modDate, true, -1 );
				_fetchedGameIds.Add( gameId );
			}
		}
	}

	private void DeleteRecordWithID( string gameId )
	{
		SkyscraperBuildingIndex.removeRecord( gameId, true );
	}

	private void RequestAllFinishedSuccessfully( string msg )
	{
		int count = SkyscraperBuildingIndex.gameCount;
		for ( int i = 0; i < count; ++i )
		{
			SkyscraperBuildingIndex.FileRecord record = SkyscraperBuildingIndex.fileRecordAtIndex( i );

			// if the record was not supplied by the cloud, remove it 
			if ( !_fetchedGameIds.Remove( record.buildingIdentifier ) )
			{
				// if it is saved to the cloud
				if ( record.savedToCloud )
				{
					SkyscraperBuildingIndex.removeRecordAtIndex( i, true );
					--i;
					--count;
				}
			}
		}
	}

	private void RecordSavedToCloudSuccessfully( string gameId )
	{
		SkyscraperBuildingIndex.FileRecord fileRecord = SkyscraperBuildingIndex.fileRecordForID( gameId );
		if ( fileRecord != null )
		{
			fileRecord.savedToCloud = true;
		}
	}
}
