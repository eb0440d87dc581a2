/*
 * Represents one leaderboard entry that serialises to JSON as id, leaderboardid, value, userid and
 * rank, and can be built from a parsed JSON reply. Create parses the text into a Hashtable. The
 * Hashtable constructor then fills the fields and links the entry to a profile in AzurePlatform's
 * shared user cache, adding one when the user id is new.
 */
using UnityEngine.SocialPlatforms;
using Newtonsoft.Json;
// ReSharper disable once CheckNamespace
namespace Azure
{
    [JsonObject("Score")]
    public class Score : IScore
    {
        public Score()
        {

        }
        
        public Score(System.Collections.Hashtable ht)
        {
            if(ht != null)
            {
                if (ht.ContainsKey("name"))
                {
                    name = ht["name"].ToString();
                }
                // userid, rank and value must be present, and rank and value must be numeric; a
                // missing key makes ToString throw on null, and non-numeric text makes Parse
                // throw.
                userID = ht["userid"].ToString();
                rank = int.Parse(ht["rank"].ToString());
                value = long.Parse(ht["value"].ToString());
                
                IUserProfile profile;
                if (!AzurePlatform.Instance.Users.TryGetValue(userID,out profile))
				{
				    // The new profile takes the entry's name, which stays null when the reply had
				    // no name field.
				    Profile newProfile = new Profile();
				    newProfile.userName = name;
				    newProfile.id = userID;
				    AzurePlatform.Instance.Users.Add(userID, newProfile);
				    profile = newProfile;
				}
				User = profile;
            }
        }

        public static Score Create(string json)
		{
			// Null or empty text, and text the parser cannot turn into a Hashtable, both give
			// null.
			if(!string.IsNullOrEmpty(json))
			{
				var ht = MiniJsonExtensions.hashtableFromJson(json);
				if(ht != null)
                {
                    return new Score(ht);
                }
                return null;
			}
            return null;
		}
		
        public void ReportScore(System.Action<bool> callback)
        {
        }

        [JsonProperty("id")]
        public string id
        {
            get;
            set;
        }

        [JsonProperty("leaderboardid")]
        public string leaderboardID
        {
            get;
            set;
        }

        [JsonProperty("value")]
        public long value
        {
            get;
            set;
        }

        [JsonProperty("userid")]
        public string userID
        {
            get;
            set;
        }

        [JsonIgnore]
        public System.DateTime date
        {
            get;
            set;
        }

        [JsonIgnore]
        public string formattedValue
        {
            get
            {
                return value.ToString();
            }
        }

        [JsonProperty("rank")]
        public int rank
        {
            get;
            set;
        }

        [JsonIgnore]
        public IUserProfile User
        {
            get;
            set;
        }

        [JsonIgnore]
        public string name
        {
            get;
            set;
        }
    }
}
