/// <summary>
/// Object state written to and read from a JSONObject, with an enable flag, a type name and update
/// and save checks.
/// </summary>
public interface ISerializeState {

	string serializationType ();

	bool shouldUpdate();

	bool shouldSaveToFile();

	bool serializationEnabled {get; set;}

	void serialize(JSONObject obj);
	
	void deserialize(JSONObject obj);
}
