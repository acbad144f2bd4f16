/*
 * Stores one level's best score and stars, read from and written to JSON under the keys levelid,
 * bestscore and stars, so toJSON output goes back through the JSONObject constructor unchanged.
 */
using UnityEngine;

public class FriendScore
{
    public int level;
    public int score;
    public int stars;

    public FriendScore() {}

    public FriendScore(JSONObject json)
    {
        // The integer field .i is cast down to int.
        level = (int)json["levelid"].i;
        score = (int)json["bestscore"].i;
        stars = (int)json["stars"].i;
    }

    public JSONObject toJSON()
    {
        JSONObject j = new JSONObject(JSONObject.Type.OBJECT);

        j.AddField("levelid", level);
        j.AddField("bestscore", score);
        j.AddField("stars", stars);

        return j;
    }
}
