/*
 * Writes the objects under a container to a JSON file named by a GUID in the cloud documents
 * folder. Each ISerializeState component that is enabled and wants saving adds a typed state
 * entry. Objects with states become entries that have a path and their own nested list. Objects
 * without states are passed through, so their descendants join the enclosing list.
 * SkyscraperDeserializer reads the same states, objects and prefab keys back.
 */
using UnityEngine;
using System;
using System.IO;

public class SkyscraperSerializer : MonoBehaviour {

	public const string SERIALIZED_FILE_EXT = "skyscraper";
	public const string SERIALIZED_FILE_DOT_EXT = "." + SERIALIZED_FILE_EXT;

	public GameObject gameContainerToSerialize;    

	/// <summary>
	/// Empty until the first saveToFile assigns a GUID; later saves overwrite the same file.
	/// </summary>
	[ReadOnly]
	public string serializerIdentifier;
	[HideInInspector]
	public string serialize()
	{
		JSONObject rootObj = new JSONObject(JSONObject.Type.OBJECT);
		ISerializeState[] states = gameContainerToSerialize.GetComponents<ISerializeState>();
		if(states != null && states.Length > 0)
		{
			serializeStates(states, rootObj);
		}
		JSONObject parentList = new JSONObject();
		rootObj.AddField("objects", parentList);
		recurseSerialize(gameContainerToSerialize, parentList);

		return rootObj.ToString(false);
	}

	public string saveToFile()
	{
		//single files for every game
		if(serializerIdentifier == null || serializerIdentifier.Length == 0)
		{
			serializerIdentifier = System.Guid.NewGuid().ToString();
		}

		string contents = serialize(); 
		string docsFolder = SkyscraperBuildingIndex.iosCloudDocumentsPath();
		string path = Path.Combine(docsFolder,serializerIdentifier+SERIALIZED_FILE_DOT_EXT);

		using (StreamWriter outfile = new StreamWriter (path))
		{
			outfile.Write(contents);
			outfile.Close();
		}

		return path;
	}

	/// <summary>
	/// Cuts the name at the first parenthesis, so "Window(Clone)" becomes "Window". A name starting
	/// with "(" is kept whole.
	/// </summary>
	public static string cleanName(string name)
	{
		int parenIndex = name.IndexOf("(");
		if(parenIndex > 0)
		{
			return name.Substring(0, parenIndex);
		}

		return name;
	}

	/// <summary>
	/// Builds a slash-separated path from just below root down to obj. A null root, or obj being
	/// root or a direct child of root, gives only obj's cleaned name.
	/// </summary>
	private string objectPathToRoot(Transform root, Transform obj)
	{
		if(root == null || root == obj.parent || root == obj)
		{
			return cleanName(obj.name);
		}

		return this.objectPathToRoot(root, obj.parent) + "/" + cleanName(obj.name);
	}

	private void recurseSerialize(GameObject parent, JSONObject parentList, Transform rootTransform=null)
	{
		int parentCount = parent.transform.childCount;
		for(int i = 0; i < parentCount; i++)
		{
			Transform child = parent.transform.GetChild(i);

			ISerializeState[] states = child.GetComponents<ISerializeState>();

			//if no states, dive further
			//if states, save the path, if there are more children save them too
			if(states != null && states.Length >0)
			{
				JSONObject childObj = new JSONObject();
				// The path is relative to rootTransform, which is null at the top level, so
				// top-level entries carry just the name the deserializer loads from Resources.
				string childPath = this.objectPathToRoot(rootTransform, child);

				JSONObject childList = new JSONObject();
				recurseSerialize(child.gameObject, childList, child);
				// The child list is built before deciding, so an object with no saved states is
				// still kept when a descendant was saved.
				if(this.serializeStates(states, childObj) || childList.Count>0)
				{
					childObj.AddField("prefab", childPath);
					parentList.Add(childObj);
				}
				if(childList.Count > 0)
				{
					childObj.AddField("objects", childList);
				}


			}
			else
			{
				// The stateless child becomes the root for its subtree, so its descendants' paths
				// start below it.
				recurseSerialize(child.gameObject, parentList, child);

			}
		}
	}


	private bool serializeStates(ISerializeState[] states, JSONObject childObj)
	{
		int len = states.Length;
		if(len > 0)
		{
			JSONObject statesList = new JSONObject();

			for(int i=0; i < len; i++)
			{
				// An entry is added only for states that are enabled and want saving; the method
				// returns true if any were written.
				if(states[i].serializationEnabled && states[i].shouldSaveToFile()) 
				{
					JSONObject stateObj = new JSONObject();
					statesList.Add(stateObj);
					stateObj.AddField("type", states[i].serializationType());
					states[i].serialize(stateObj);
				}
			}

			if(statesList.Count>0)
			{
				childObj.AddField("states", statesList);
				return true;
			}
		}

		return false;
	}

}
