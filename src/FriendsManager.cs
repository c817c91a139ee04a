/*
 * Holds the player's Facebook friends parsed from a Graph friends answer, plus two lists filled
 * separately: database ids through SetFriendId and textures through FriendPicture. All three lists
 * are addressed by the same index, so entries must be appended in friend order, and
 * FriendDataNotFound removes one index from all three. _currentMaxFriends starts at 3 and grows by
 * 3 with each PrepareToLoadMoreFriends, while CleanFriends empties the lists and resets it to 5.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendsManager
{
    private List<FriendQueryData> fbFriends;
    private List<int> friendsDBids;
    private List<Texture2D> friendPics;
    private bool _friendsLoaded;

    private int totalFriendsLoaded;
    private int _currentMaxFriends;

    public FriendsManager()
    {
        _currentMaxFriends = 3;
        totalFriendsLoaded = 0;
        _friendsLoaded = false;
        friendsDBids = new List<int>();
        friendPics = new List<Texture2D>();
    }

    public void ParseFriends(string graphResult)
    {
        Dictionary<string, object> dict = Json.Deserialize(graphResult) as Dictionary<string, object>;
        
        // Expects a top-level "data" list; a missing key or another type throws here. If the list
        // is empty, fbFriends stays null, which Count reports as 0.
        List<object> friendsList = new List<object>((List<object>)dict["data"]);

        if(friendsList.Count > 0)
        {
            fbFriends = new List<FriendQueryData>();

            FriendQueryData query;
            for(int i = 0;i < friendsList.Count;++i)
            {
                query = new FriendQueryData();
                query.id = GetDataValueForKey((Dictionary<string, object>)friendsList[i], "id");
                query.first_name = GetDataValueForKey((Dictionary<string, object>)friendsList[i], "first_name");

                // Entries without an id are dropped, so fbFriends can be shorter than the JSON
                // list.
                if(query.id != string.Empty)
                    fbFriends.Add(query);
 
            }
        }
    }

    internal int GetFriendDBID(int index)
    {
        return friendsDBids[index];
    }

    internal void PrepareToLoadMoreFriends()
    {
        _friendsLoaded= false;
        _currentMaxFriends += 3;
    }

    internal void LoadMoreFriends()
    {
        _friendsLoaded = false;
    }

    /// <summary>
    /// Needs fbFriends to be set, which happens only when ParseFriends found at least one entry.
    /// </summary>
    internal bool HasMoreFriends()
    {
        return (totalFriendsLoaded < fbFriends.Count);
    }

    private string GetDataValueForKey(Dictionary<string, object> dict, string key)
    {
        object value;
        // A missing key gives an empty string; a present value that is not a string makes the cast
        // throw.
        if (dict.TryGetValue(key, out value))
        {
            return ((string)value);
        }
        return string.Empty;
    }

    internal string GetFriendName(int index)
    {
        return fbFriends[index].first_name;
    }

    public int Count()
    {
        return (fbFriends != null) ? fbFriends.Count : 0;
    }

    public int CurrentLoadedFriends()
    {
        return totalFriendsLoaded;
    }

    public string GetFriendId(int index)
    {
        return fbFriends[index].id;
    }

    public IEnumerator FriendPicture(String url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            friendPics.Add(www.texture);
        }
        else
        {
            // A failed download still adds a 0×0 texture, so each call adds exactly one picture
            // and the indices stay aligned.
            friendPics.Add(new Texture2D(0, 0));
        }
        www.Dispose();
    }

    public void SetFriendId(int dbId)
    {
        friendsDBids.Add(dbId);
    }

    [System.Serializable]
    public class BasicInfoQuery
    {
        public int level, wongames;

        public BasicInfoQuery(int playerLevel, int wonGames)
        {
            level = playerLevel;
            wongames = wonGames;
        }
    }

    public struct FriendQueryData
    {
        public string first_name;
        public string id;
    }

    /// <summary>
    /// Each of the three lists must hold an entry at friend_index, or RemoveAt throws.
    /// </summary>
    internal void FriendDataNotFound(int friend_index)
    {
        fbFriends.RemoveAt(friend_index);
        friendsDBids.RemoveAt(friend_index);
        friendPics.RemoveAt(friend_index);
    }

    public void GetFriendPicture(int index, out Texture2D texture)
    {
        // An index past the loaded pictures yields a new empty texture instead of throwing.
        texture = (index < friendPics.Count) ? friendPics[index] : new Texture2D(0, 0);
    }

    internal void CleanFriends()
    {
        if (fbFriends != null)
        {
            fbFriends.Clear();
            friendsDBids.Clear();
            friendPics.Clear();
        }
        _friendsLoaded = false;
        _currentMaxFriends = 5;
        totalFriendsLoaded = 0;
    }

    internal void FillFriendList()
    {
        if (fbFriends != null)
        {
            string[] friendsIds = new string[fbFriends.Count];

            for (int i = 0; i < fbFriends.Count; ++i)
            {
                friendsIds[i] = fbFriends[i].id;
            }
        }
    }

}
