using UnityEngine;

public class FriendScore
{
    public int level;
    public int score;
    public int stars;

    public FriendScore() {}

    public FriendScore(JSONObject jSONObject)
    {
        // The field names must match the keys that toJSON writes, so saved data reloads.
        level = (int)jSONObject["levelid"].i;
        score = (int)jSONObject["bestscore"].i;
        stars = (int)jSONObject["stars"].i;
    }

    public JSONObject toJSON()
    {
        JSONObject j = new JSONObject(JSONObject.Type.OBJECT); ;

        j.AddField("levelid", level);
        j.AddField("bestscore", score);
        j.AddField("stars", stars);

        return j;
    }
}
