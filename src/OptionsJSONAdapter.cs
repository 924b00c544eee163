/*
 * Converts Options to and from a hashed JSON object holding four volume values: master, sound
 * effects, music and UI. Volumes are written and read as floats with no rounding or range check. A
 * field missing from the JSON leaves that volume at the value a new Options object starts with.
 */
using UnityEngine;

public class OptionsJSONAdapter : HashedSerializationAdapter<Options>
{
    public const string MasterVolumeSerializerKey = "MasterVolume";
    /// <summary>
    /// The stored key text is "SoundsEffectVolume". GetModel and GetRepresentation both use this
    /// constant, so changing its text would make stored sound effects volumes read back as
    /// defaults.
    /// </summary>
    public const string SoundEffectsVolumeSerializerKey = "SoundsEffectVolume";
    public const string MusicVolumeSerializerKey = "MusicVolume";
    public const string UIVolumeSerializerKey = "UIVolume";


    // Hash
    public override string HashDefaultValue
    {
        get { return "f2e6781b-112c-4e90-8327-d1639e4f773a"; }
    }
    // Serializer
    public override Options GetModel(JSONObject representation)
    {
        // A failed hash check returns null rather than a default Options object.
        if ((representation == null) || !IsHashValid(representation))
            return null;

        Options options = new Options();


        // masterVolume
        JSONObject masterVolumeJson = representation.GetField(MasterVolumeSerializerKey);
        if (masterVolumeJson != null)
        {
            options.MasterVolume = masterVolumeJson.f;
        }

        // soundEffectsVolume
        JSONObject soundEffectsVolumeJson = representation.GetField(SoundEffectsVolumeSerializerKey);
        if (soundEffectsVolumeJson != null)
        {
            options.SoundEffectsVolume = soundEffectsVolumeJson.f;
        }

        // musicVolumeJson
        JSONObject musicVolumeJson = representation.GetField(MusicVolumeSerializerKey);
        if (musicVolumeJson != null)
        {
            options.MusicVolume = musicVolumeJson.f;
        }
        // uiVolumeJson
        JSONObject uiVolumeJson = representation.GetField(UIVolumeSerializerKey);
        if (uiVolumeJson != null)
        {
            options.UIVolume = uiVolumeJson.f;
        }


        return options;
    }

    public override JSONObject GetRepresentation(Options model)
    {
        if (model == null)
            return null;
        JSONObject representation = new JSONObject();
        // masterVolume
        representation.AddField(MasterVolumeSerializerKey, model.MasterVolume);

        // soundEffectsVolume
        representation.AddField(SoundEffectsVolumeSerializerKey, model.SoundEffectsVolume);

        // musicVolumeJson
        representation.AddField(MusicVolumeSerializerKey, model.MusicVolume);

        // uiVolume
        representation.AddField(UIVolumeSerializerKey, model.UIVolume);
 
        return AddHash(representation);
    }

}
