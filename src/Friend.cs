/*
 * Holds a friend's identity, picture URL and per-level scores. It is built either from a Facebook
 * Graph result dictionary or from cached JSON. toJSON writes the same field layout that the
 * JSONObject constructor reads. Scores are keyed by level id, and maxlevel tracks the highest
 * level seen; it is -1 when there are none. The picture sprite is loaded from a file under
 * persistentDataPath named after the id.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Friend
{
    public string id;
    public string name;
    public string firstname;
    public string picture;
    public int maxlevel;

    /// <summary>
    /// Keyed by level id, so a friend holds one score per level.
    /// </summary>
    public Dictionary<int, FriendScore> scores;

    public Friend()
    {
        scores = new Dictionary<int, FriendScore>();
    }

    public Friend(IDictionary<string, object> d)
    {
        id = Utilities.ToStringNullOk(d["id"]);
        name = Utilities.ToStringNullOk(d["name"]);
        firstname = Utilities.ToStringNullOk(d["first_name"]);

        // Expects the Graph nested shape picture, then data, then url; a missing key or a
        // different type throws.
        Dictionary<string, object> p1 = (Dictionary<string, object>)d["picture"];
        Dictionary<string, object> p2 = (Dictionary<string, object>)p1["data"];

        picture = Utilities.ToStringNullOk(p2["url"]);

        scores = new Dictionary<int, FriendScore>();
        maxlevel = -1;
    }

    public Friend( JSONObject f) {
        // Starts at -1 so that any level, including 0, raises it.
        maxlevel = -1;

        id = f["id"].str;
        name = f["name"].str;
        firstname = f["first_name"].str;
        picture = f["picture"].str;

        List<JSONObject> jscores = f["scores"].list;

        scores = new Dictionary<int, FriendScore>(jscores.Count);

        foreach (JSONObject jscore in jscores)
        {
            FriendScore score = new FriendScore(jscore);
            // Add throws on a repeated level id, while UpdateScores overwrites it instead.
            scores.Add(score.level, score);

            if (score.level > maxlevel)
            {
                maxlevel = score.level;
            }
        }
    }

    public string LocalPicturePath()
    {
        // Example: id "123" gives fp123.jpg inside the persistent data folder.
        return Path.Combine(Application.persistentDataPath, "fp" + id + ".jpg");
    }

    public Sprite PictureImage
    {
        get {
            Sprite s = null;
            string path = LocalPicturePath();

            if (File.Exists(path)) {
                byte[] pngBytes = File.ReadAllBytes(path);
                // LoadImage replaces the 2x2 size with the size of the decoded image.
                Texture2D t = new Texture2D(2, 2);

                if (t.LoadImage(pngBytes))
                {
                    // The pivot sits at the bottom centre with 1 pixel per unit; the property
                    // returns null if the file is absent or fails to decode.
                    s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0), 1f);
                }
            }

            return s;
        }
    }

    public JSONObject toJSON()
    {
        JSONObject j_friend = new JSONObject(JSONObject.Type.OBJECT);

        j_friend.AddField("id", id);
        j_friend.AddField("name", name);
        j_friend.AddField("first_name", firstname);
        j_friend.AddField("picture", picture);

        JSONObject j_scores = new JSONObject(JSONObject.Type.ARRAY);

        foreach (FriendScore score in scores.Values) { 
            j_scores.Add( score.toJSON() );
        }

        j_friend.AddField("scores", j_scores);

        return j_friend;
    }

    public void UpdateScores(JSONObject json)
    {
        // maxlevel is not reset here, so it can only grow across updates.
        scores.Clear();

        List<JSONObject> jscores = json.list;

        foreach (JSONObject jscore in jscores)
        {
            FriendScore score = new FriendScore(jscore);

            if (scores.ContainsKey(score.level))
            {
                scores[score.level] = score;
            } else {
                scores.Add(score.level, score);
            }

            if (score.level > maxlevel)
            {
                maxlevel = score.level;
            }
        }
    }
}
