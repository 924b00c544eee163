/// <summary>
/// Base for adapters whose JSON carries a "hash" field. AddHash prints a copy of the object with
/// that field set to the subclass's HashDefaultValue, takes that string's GetHashCode as a decimal
/// string, and stores the result. IsHashValid reads the stored string and compares it with GetHash
/// of the object it came from.
/// </summary>
public abstract class HashedSerializationAdapter<Model> : SerializationAdapter<Model, JSONObject>
{
    public const string HashKey = "hash";

    public abstract string HashDefaultValue { get; }

    public bool IsHashValid(JSONObject representation)
    {
        JSONObject hashJson;
        return
            (representation != null) &&
            ((hashJson = representation.GetField(HashKey)) != null) &&
            IsHashValid(hashJson.str, representation);
    }

    private bool IsHashValid(string hash, JSONObject representation)
    {
        // A stored hash that is absent or empty always fails.
        return (!string.IsNullOrEmpty(hash) && (representation != null) && hash.Equals(GetHash(representation)));
    }

    public string GetHash(JSONObject representation)
    {
        JSONObject representationCopy = new JSONObject(representation);
        representationCopy.AddField(HashKey, HashDefaultValue);
        string representationString = representationCopy.Print();
        string hash = representationString.GetHashCode().ToString();
        return hash;
    }
    
    public JSONObject AddHash(JSONObject representation)
    {
        if (representation != null)
        {
            representation.AddField(HashKey, GetHash(representation));
        }
        return representation;
    }
}
