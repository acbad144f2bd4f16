/*
 * Stores a level's best score and star count, and converts them to and from a JSON object.
 */
using UnityEngine;

public class LevelRecord
{
    public int mybest;
    public int mystars;

    public LevelRecord()
    {
        mybest = mystars = 0;
    }

    public LevelRecord (JSONObject json)
    {
        // These keys must match the ones toJSON writes, or saved records will not load back.
        mybest = (int)json["mybest"].i;
        mystars = (int)json["mystars"].i;
    }
    public JSONObject toJSON()
    {
        JSONObject ret = new JSONObject(JSONObject.Type.OBJECT);
        ret.AddField("mybest", mybest);
        ret.AddField("mystars", mystars);
        return ret;
    }

}
