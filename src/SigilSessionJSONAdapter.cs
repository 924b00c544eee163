/*
 * Converts a SigilSession to and from a hashed JSON object holding an ordered list of inscribed
 * sigil identifiers and an array of sigil archive entries. Inscribed sigils depend on position: an
 * empty slot is written as an empty string and read back as null, so the slot count and order
 * survive a round trip. Sigil items are resolved through ArchiveController.SharedController in
 * both directions, and the entries go through SigilArchiveEntryJSONAdapter with their own hashes.
 */
using System.Collections.Generic;

public class SigilSessionJSONAdapter : HashedSerializationAdapter<SigilSession>
{
    public const string InscribedSigilsKey = "inscribedSigils";
    public const string SigilEntriesKey = "sigilEntries";

    // Hash
    public override string HashDefaultValue
    {
        get { return "78f90aa6-1283-4c49-bb39-00cb26239f58"; }
    }

    // Serializer
    public override SigilSession GetModel(JSONObject representation)
    {
        if ((representation == null) || !IsHashValid(representation))
            return null;
        SigilSession sigilSession = new SigilSession();
        // Inscribed sigils
        JSONObject inscribedSigilsJson = representation.GetField(InscribedSigilsKey);
        if (inscribedSigilsJson != null)
        {
            List<Sigil> inscribedSigils = new List<Sigil>();
            foreach (JSONObject inscribedSigilIdentifierJson in inscribedSigilsJson.list)
            {
                var inscribedSigilIdentifier = inscribedSigilIdentifierJson.str;
                if (string.IsNullOrEmpty(inscribedSigilIdentifier))
                {
                    // Keeps a null in place of an empty identifier so that later sigils stay at
                    // their positions.
                    inscribedSigils.Add(null);
                }
                else
                {
                    var inscribedSigilItem = ArchiveController.SharedController.GetSigilItem(inscribedSigilIdentifier);
                    // An identifier the controller has no item for also becomes a null slot; for
                    // example, ["a", "", "z"] with only "a" known reads back as [sigil a, null,
                    // null].
                    var inscribedSigil = inscribedSigilItem != null ? inscribedSigilItem.Sigil : null;
                    inscribedSigils.Add(inscribedSigil);
                }
            }
            // The list is replaced only when the key is present; otherwise the session keeps its
            // constructor's list.
            sigilSession.InscribedSigils = inscribedSigils;
        }
        // Sigil entries
        JSONObject sigilEntriesJson = representation.GetField(SigilEntriesKey);
        AddSigilEntries(sigilSession, sigilEntriesJson);
        return sigilSession;
    }

    private void AddSigilEntries(SigilSession sigilSession, JSONObject sigilEntriesJson)
    {
        if ((sigilEntriesJson == null) || !sigilEntriesJson.IsArray)
            return;
        SigilArchiveEntryJSONAdapter sigilEntryAdapter = new SigilArchiveEntryJSONAdapter();
        foreach (JSONObject sigilEntryJson in sigilEntriesJson.list)
        {
            SigilArchiveEntry sigilEntry = sigilEntryAdapter.GetModel(sigilEntryJson);
            if (sigilEntry == null)
                continue;
            sigilSession.AddSigilEntry(sigilEntry);
        }
    }

    public override JSONObject GetRepresentation(SigilSession model)
    {
        if (model == null)
            return null;
        // InscribedSigils
        System.Collections.Generic.List<object> sigilIdentifiers = new System.Collections.Generic.List<object>();
        foreach (var sigil in model.InscribedSigils)
        {
            // Looks up the item from the sigil itself; a sigil with no archive item is written as
            // an empty string, which keeps its position.
            SigilArchiveItem sigilItem = ArchiveController.SharedController.GetSigilItem(sigil);
            if (sigilItem != null)
            {
                string sigilIdentifier = sigilItem.Identifier;
                sigilIdentifiers.Add(sigilIdentifier);
            }
            else
            {
                sigilIdentifiers.Add(string.Empty);
            }
        }
        JSONObject inscribedSigilIdentifiersJson = new JSONObject(sigilIdentifiers);
        JSONObject representation = new JSONObject();
        representation.AddField(InscribedSigilsKey, inscribedSigilIdentifiersJson);
        // Sigil entries
        JSONObject sigilEntriesJson = new JSONObject();
        SigilArchiveEntryJSONAdapter sigilEntryAdapter = new SigilArchiveEntryJSONAdapter();
        foreach (var sigilEntry in model.SigilEntries.Values)
        {
            sigilEntriesJson.Add(sigilEntryAdapter.GetRepresentation(sigilEntry));
        }
        representation.AddField(SigilEntriesKey, sigilEntriesJson);
        return AddHash(representation);
    }
}
