/*
 * Turns a JSON object into UTF-8 bytes held in Data and back, optionally wrapping the JSON text in
 * Base64 first. Serialize fills Data and Deserialize reads it, so Base64EncodingEnabled must have
 * the same value for both calls.
 */
using System.Text;

public class ByteArrayJSONSerializer : Serializer<JSONObject>
{
    // Base64 Encoding
    public bool Base64EncodingEnabled { get; set; }

    // Byte array
    public byte[] Data { get; set; }

    // Serializer
    public override void Serialize(JSONObject representation)
    {
        string representationString = GetRepresentationString(representation);
        if (string.IsNullOrEmpty(representationString))
            return;
        Data = Encoding.UTF8.GetBytes(representationString);
    }

    private string GetRepresentationString(JSONObject representation)
    {
        // A null object or empty printed text returns null, and Serialize then leaves Data as it
        // was.
        if ((representation == null) || string.IsNullOrEmpty(representation.Print()))
            return null;
        string representationString = representation.Print();
        if (Base64EncodingEnabled)
        {
            // For example, the text "{}" becomes "e30=", and Data then holds the UTF-8 bytes of
            // that Base64 string.
            representationString = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(representationString));
        }
        return representationString;
    }

    // Deserializer
    public override JSONObject Deserialize()
    {
        string representationString = GetRepresentationString();
        if (string.IsNullOrEmpty(representationString))
            return null;
        return new JSONObject(representationString);
    }

    private string GetRepresentationString()
    {
        if (Data == null)
            return null;
        if (Base64EncodingEnabled)
        {
            // Undoes Serialize in reverse order: the bytes become Base64 text, the Base64 is
            // decoded to UTF-8 bytes, and those bytes become the JSON text.
            return Encoding.UTF8.GetString(System.Convert.FromBase64String(Encoding.UTF8.GetString(Data)));
        }
        return Encoding.UTF8.GetString(Data);
    }
}
