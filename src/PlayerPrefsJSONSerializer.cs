/*
 * Stores a JSONObject as a printed string in PlayerPrefs under one fixed key and reads it back,
 * doing nothing when the key is null or empty.
 */
using UnityEngine;

public class PlayerPrefsJSONSerializer : Serializer<JSONObject> {
  private string key;

  public PlayerPrefsJSONSerializer(string key) {
    Key = key;
  }

  public string Key {
    get { return key; }
    private set { key = value; }
  }

  public override void Serialize(JSONObject representation) {
    // A null representation deletes the stored entry instead of writing one.
    if (string.IsNullOrEmpty(Key) || DidRemoveKey(representation)) {
      return;
    }
    SerializeKey(representation);
  }

  private bool DidRemoveKey(JSONObject representation) {
    bool didRemove = representation == null;
    if (didRemove) {
      PlayerPrefs.DeleteKey(Key);
    }
    return didRemove;
  }

  private void SerializeKey(JSONObject representation) {
    string json = representation.Print();
    PlayerPrefs.SetString(Key, json);
    // Writes PlayerPrefs to disk immediately.
    PlayerPrefs.Save();
  }

  public override JSONObject Deserialize() {
    if (string.IsNullOrEmpty(Key) || !PlayerPrefs.HasKey(Key)) {
      // Null here means either no key was configured or nothing has been stored yet.
      return null;
    }

    string json = PlayerPrefs.GetString(Key);
    JSONObject jsonObject = new JSONObject(json);
    return jsonObject;
  }
}
