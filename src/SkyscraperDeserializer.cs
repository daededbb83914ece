/*
 * Rebuilds a saved building from its JSON file under a container object. The container's own
 * states are applied at once. A coroutine then instantiates each top-level prefab from Resources,
 * spreading them over frames, and walks the nested object lists, reusing children found by path or
 * loading them by file name. State components are looked up by type key and given their JSON. When
 * the top-level list is done, the per-instance and global finished events fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class SkyscraperDeserializer : MonoBehaviour
{
	public GameObject gameContainerToSerialize;   

	/// <summary>
	/// Counts instantiated top-level prefabs toward loadObjectsPerFrame. It is not reset between
	/// loads, so the count carries over into the next deserialize.
	/// </summary>
	private int _rate = 0;
	public int loadObjectsPerFrame = 2;

	WaitForEndOfFrame waitForFrameEnd = new WaitForEndOfFrame();

	public delegate void LevelDeserializerFinishedEvent(SkyscraperDeserializer deserializer);
	public event LevelDeserializerFinishedEvent LevelDeserializerFinished;

	public static event LevelDeserializerFinishedEvent LevelDeserializerFinishedGlobal;

	/// <summary>
	/// Returns true once the file has been read and deserialization has started; the object
	/// coroutine keeps running after the return. A missing file, or any exception (which is
	/// logged), gives false.
	/// </summary>
	public bool loadFromFile(string serializerIdentifier)
	{

		try
		{
			string path = formatSerializerToPath(serializerIdentifier);
			if(File.Exists(path))
			{
				StreamReader txt = new StreamReader(path);
				string contents = txt.ReadToEnd();
				txt.Close();

			
				deserialize(contents);

				return true;
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
		}

		return false;
	}

	public static string formatSerializerToPath(string serializerIdentifier)
	{
		string docsFolder = SkyscraperBuildingIndex.iosCloudDocumentsPath();
		return Path.Combine(docsFolder, serializerIdentifier+"."+SkyscraperSerializer.SERIALIZED_FILE_EXT);
	}

	public static bool fileExists(string serializerIdentifier)
	{
		return File.Exists(formatSerializerToPath(serializerIdentifier));
	}

	public static bool fileIsReadOnly(string serializerIdentifier)
	{
		FileInfo info = new FileInfo(formatSerializerToPath(serializerIdentifier));
		return info.IsReadOnly;
	}

	public void deserialize(string contents)
	{

		JSONObject obj = new JSONObject(contents);
		deserializeStates(gameContainerToSerialize, obj);

		JSONObject array = obj["objects"];
		// With no objects list the coroutine never starts, so neither finished event fires.
		if(array != null)
		{
			StartCoroutine(rootDeserialize(gameContainerToSerialize, array));
		}
	}

	private IEnumerator rootDeserialize(GameObject parent, JSONObject parentList)
	{
		List<JSONObject> list = parentList.list;
		for(int i=0; list != null && i < list.Count; i++)
		{
			JSONObject childObj = list[i];
			JSONObject nameObj = childObj["prefab"];
			if(nameObj != null)
			{
				UnityEngine.Object prefab = Resources.Load(nameObj.str);
				if(prefab != null)
				{
					this._rate += 1;
					// With loadObjectsPerFrame at 2, the counter reaches 2 on every second prefab,
					// and the coroutine waits for frame end before instantiating that one.
					if(this._rate >= this.loadObjectsPerFrame)
					{
						this._rate = 0;
						yield return waitForFrameEnd;
					}
					GameObject child = GameObject.Instantiate(prefab) as GameObject;
					child.transform.SetParent(parent.transform);

					deserializeStates(child, childObj);

					JSONObject objects = childObj["objects"];
					if(objects != null)
					{
						IEnumerator itr = recurseDeserialize(child, objects);
						// recurseDeserialize never yields on its own, so each subtree loads in the
						// same frame as its top-level prefab.
						while(itr.MoveNext())
						{
							yield return itr.Current;
						}
					}
				}
			}
		}

		//yield max frame rate. We don't want it to happen TOO quickly 
		//(because its a bit odd that there aren't any pauses), but its fast now
		yield return waitForFrameEnd;

		if(LevelDeserializerFinished != null)
		{
			LevelDeserializerFinished(this);
		}
		if(LevelDeserializerFinishedGlobal != null)
		{
			LevelDeserializerFinishedGlobal(this);
		}
	}

	private IEnumerator recurseDeserialize(GameObject parent, JSONObject parentList)
	{
		List<JSONObject> list = parentList.list;
		int i =0;
		while(i < list.Count)
		{
			JSONObject childObj = list[i];
			JSONObject nameObj = childObj["prefab"];
			if(nameObj != null)
			{
				string path = nameObj.str;
				// The path is looked up relative to parent, matching how the serializer names
				// stateful children, so parts already in the prefab are reused.
				Transform child = parent.transform.Find(path);

				//if the child doesn't exist, then it should be loaded additively!
				if(child == null)
				{
					// Only the last path segment is used as the Resources name.
					string name = Path.GetFileName(path);
					UnityEngine.Object prefab = Resources.Load(name);
					if(prefab != null)
					{
						GameObject obj = GameObject.Instantiate(prefab) as GameObject;
						child = obj.transform;
						child.SetParent(parent.transform);
					}
				}
				if(child != null)
				{
					deserializeStates(child.gameObject, childObj);

					JSONObject objects = childObj["objects"];
					if(objects != null)
					{
						IEnumerator itr = recurseDeserialize(child.gameObject, objects);
						while(itr.MoveNext())
						{
							yield return itr.Current;
						}
					}
				}

			}
			i++;
		}
	}

	private void deserializeStates(GameObject child, JSONObject childObj)
	{
		JSONObject states = childObj["states"];
		if(states!= null)
		{
			List<JSONObject> stateList = states.list;
			for(int j=0; j < stateList.Count; j++)
			{
				JSONObject stateObj = stateList[j];
				JSONObject typeObj = stateObj["type"];
				if(typeObj != null)
				{
					// Type keys the factory does not resolve give null and are skipped.
					Type type = SerializeStateFactory.instance().typeForKey(typeObj.str);
					if(type != null)
					{
						ISerializeState state = child.GetOrAddComponent(type) as ISerializeState;
						state.deserialize(stateObj);
					}
				}
			}
		}
	}
}
