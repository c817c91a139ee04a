/*
 * Moves the player's save between the local DataSaver and a MySQL database. Every request goes
 * through Step, which opens a new connection from the inspector fields, runs one read or write
 * delegate, and reports the outcome through onDBEvent; a thrown exception counts as a failure.
 * Reads select user columns, turn them into JSON through ReadUser and pass them to DataSaver
 * setters. Writes bind DataSaver fields as parameters through UpdateUser and Command. Every query
 * after the id step uses the row id that the step stored in FacebookManager. GetUser spreads its
 * steps over frames in a coroutine, while the Update methods run all their steps within the call.
 */
using System;
using System.Collections;
using MySqlConnector;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Persistent singleton that keeps the Facebook user's cloud save in the database (schema in db/):
/// GetUser downloads a known user's save into DataSaver's cloud copy or uploads the local save of a
/// new one, one step per frame; the Update methods write local changes. Every step raises onDBEvent.
/// </summary>
public class DataBaseManager : MonoBehaviour
{
    /// <summary>
    /// Each value labels one Step for the log and for onDBEvent listeners. GetUser raises GET_ID,
    /// SET_ID and the other GET_ and SET_ values, and the Update methods raise the UPDATE_ values.
    /// </summary>
    public enum TypeOfRequest
    {
        GET_ID, SET_ID,
        GET_USERDATA, GET_EQUIPMENT, GET_LEVELS, GET_MISSION, GET_SKILL, GET_STATS, GET_MAXPROGRESS,
        SET_USERDATA, SET_EQUIPMENT, SET_LEVELS, SET_MISSION, SET_SKILL, SET_STATS, SET_MAXPROGRESS,
        UPDATE_USERDATA, UPDATE_EQUIPMENT, UPDATE_LEVELS, UPDATE_MISSION, UPDATE_SKILL, UPDATE_STATS, UPDATE_MAXPROGRESS,
        TEST, NONE
    }

    /// <summary>
    /// Raised after every Step, whether it succeeded or failed. The event is static, so listeners
    /// need no instance.
    /// </summary>
    public delegate void DBEvent(TypeOfRequest request, bool success);
    public static event DBEvent onDBEvent;
    /// <summary>Raised once UpdateUserData(true) has written every part.</summary>
    public static event Action onFullForwardUpdate;

    public static DataBaseManager Instance;

    [Header("DataBase")]
    public string db_host;
    public string db_user;
    public string db_name;
    public string db_password;

    private void Awake()
    {
        // A second copy destroys its own object and returns before touching Instance. The first
        // copy stays and survives scene loads.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Returns at once. The steps then run one per frame in the coroutine.
    /// </summary>
    public void GetUser()
    {
        StartCoroutine(GetUserSteps());
    }

    /// <summary>
    /// A known Facebook id fills the cloud copy; an unknown one (or no connection) creates the user
    /// and uploads the local save. A failed step stops the rest.
    /// </summary>
    private IEnumerator GetUserSteps()
    {
        // A connection failure also gives false here. The SET_ID step then tries the insert, fails
        // the same way, and the coroutine stops.
        bool known = Step(TypeOfRequest.GET_ID, c =>
        {
            object id = Command(c, "SELECT id FROM users WHERE facebook_id = @fb", "@fb", FacebookManager.Instance.GetFBId()).ExecuteScalar();
            if (id == null)
                return false;
            FacebookManager.Instance.SetUserId(Convert.ToInt32(id));
            return true;
        });
        yield return null;
        if (known)
        {
            // The cloud copy is created before any Read step hands data to it.
            DataSaver.instance.CreateCloudData();
            // The two arrays are paired by index, so requests[i] labels works[i]. Steps loops over
            // requests.Length, so the arrays need the same length, seven here.
            yield return Steps(
                new[] { TypeOfRequest.GET_USERDATA, TypeOfRequest.GET_EQUIPMENT, TypeOfRequest.GET_LEVELS, TypeOfRequest.GET_MISSION, TypeOfRequest.GET_SKILL, TypeOfRequest.GET_STATS, TypeOfRequest.GET_MAXPROGRESS },
                new Func<MySqlConnection, bool>[] { ReadUserData, ReadEquipment, ReadLevels, ReadMission, ReadSkill, ReadStats, ReadMaxProgress });
        }
        else
        {
            bool created = Step(TypeOfRequest.SET_ID, c =>
            {
                MySqlCommand insert = Command(c, "INSERT INTO users (facebook_id) VALUES (@fb)", "@fb", FacebookManager.Instance.GetFBId());
                insert.ExecuteNonQuery();
                // LastInsertedId is a long and is narrowed to int for SetUserId.
                FacebookManager.Instance.SetUserId((int)insert.LastInsertedId);
                return true;
            });
            if (!created)
                yield break;
            yield return null;
            yield return Steps(
                new[] { TypeOfRequest.SET_USERDATA, TypeOfRequest.SET_EQUIPMENT, TypeOfRequest.SET_LEVELS, TypeOfRequest.SET_MISSION, TypeOfRequest.SET_SKILL, TypeOfRequest.SET_STATS, TypeOfRequest.SET_MAXPROGRESS },
                new Func<MySqlConnection, bool>[] { WriteUserData, WriteEquipment, WriteLevels, WriteMission, WriteSkill, WriteStats, WriteMaxProgress });
        }
    }

    /// <summary>
    /// Stops at the first false and waits one frame after each success. If GET_EQUIPMENT fails on
    /// an empty equipment column, listeners see GET_USERDATA true and GET_EQUIPMENT false, and the
    /// five later reads never run.
    /// </summary>
    private IEnumerator Steps(TypeOfRequest[] requests, Func<MySqlConnection, bool>[] works)
    {
        for (int i = 0; i < requests.Length; i++)
        {
            if (!Step(requests[i], works[i]))
                yield break;
            yield return null;
        }
    }

    /// <summary>
    /// The user data is written first, and a failure there ends the call. With all set, the six
    /// further writes short-circuit in order on the first failure. onFullForwardUpdate fires only
    /// when all seven succeed and is never raised when all is false.
    /// </summary>
    public void UpdateUserData(bool all)
    {
        if (!Step(TypeOfRequest.UPDATE_USERDATA, WriteUserData))
            return;
        if (all)
        {
            if (!Step(TypeOfRequest.UPDATE_EQUIPMENT, WriteEquipment) || !Step(TypeOfRequest.UPDATE_LEVELS, WriteLevels)
                || !Step(TypeOfRequest.UPDATE_MISSION, WriteMission) || !Step(TypeOfRequest.UPDATE_SKILL, WriteSkill)
                || !Step(TypeOfRequest.UPDATE_STATS, WriteStats) || !Step(TypeOfRequest.UPDATE_MAXPROGRESS, WriteMaxProgress))
                return;
            if (onFullForwardUpdate != null)
                onFullForwardUpdate();
        }
    }

    public void UpdateUserEquipment()
    {
        Step(TypeOfRequest.UPDATE_EQUIPMENT, WriteEquipment);
    }

    public void UpdateUserLevels()
    {
        // Both writes run on one connection under the single UPDATE_LEVELS label, and max progress
        // is written only after WriteLevels returns true.
        Step(TypeOfRequest.UPDATE_LEVELS, c => WriteLevels(c) && WriteMaxProgress(c));
    }

    public void UpdateUserSkill()
    {
        Step(TypeOfRequest.UPDATE_SKILL, WriteSkill);
    }

    #region Connection

    /// <summary>Runs one request on its own connection and raises onDBEvent with its outcome.</summary>
    private bool Step(TypeOfRequest request, Func<MySqlConnection, bool> work)
    {
        bool success;
        try
        {
            // The using block disposes the connection even when work throws. The catch then turns
            // the exception into a failure.
            using (MySqlConnection connection = new MySqlConnection(ConnectionString()))
            {
                connection.Open();
                success = work(connection);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("DataBase " + request + ": " + e.Message);
            success = false;
        }
        Debug.Log("DataBase " + request + ": " + (success ? "done" : "failed"));
        if (onDBEvent != null)
            onDBEvent(request, success);
        return success;
    }

    private string ConnectionString()
    {
        MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
        builder.Server = db_host;
        builder.UserID = db_user;
        builder.Password = db_password;
        builder.Database = db_name;
        // Both timeouts are in seconds. Because Step runs on the calling thread, one Step can hold
        // the frame for up to 2 seconds to connect plus 5 seconds per command.
        builder.ConnectionTimeout = 2;
        builder.DefaultCommandTimeout = 5;
        return builder.ConnectionString;
    }

    /// <summary>A command whose values are all parameters, given as name, value pairs.</summary>
    private static MySqlCommand Command(MySqlConnection connection, string sql, params object[] parameters)
    {
        MySqlCommand command = new MySqlCommand(sql, connection);
        // Parameters come in name and value pairs. An odd count makes parameters[i + 1] run past
        // the end and throw.
        for (int i = 0; i < parameters.Length; i += 2)
        {
            command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
        }
        return command;
    }

    private static int UserId()
    {
        return FacebookManager.Instance.GetUserId();
    }

    /// <summary>The user's row, as a JSON object of the given keys, or null where there is no row.</summary>
    private static JSONClass ReadUser(MySqlConnection connection, string columns, params string[] keys)
    {
        // The column list is joined into the SQL text, while the id is bound as a parameter.
        // keys[i] names the value of the i-th selected column, so the two lists must match in
        // order.
        using (MySqlDataReader reader = Command(connection, "SELECT " + columns + " FROM users WHERE id = @id", "@id", UserId()).ExecuteReader())
        {
            if (!reader.Read())
                return null;
            JSONClass obj = new JSONClass();
            for (int i = 0; i < keys.Length; i++)
            {
                // Each value goes through Convert.ToInt32 and is stored as a string; for example,
                // a coins value of 120 becomes "120". A NULL column throws here, and Step counts
                // that as a failure.
                obj[keys[i]] = Convert.ToInt32(reader.GetValue(i)).ToString();
            }
            return obj;
        }
    }

    #endregion

    #region Reading the cloud save

    private bool ReadUserData(MySqlConnection c)
    {
        // DataSaver receives the JSON keys, such as MaxHearts, not the column names such as
        // max_hearts.
        JSONClass obj = ReadUser(c, "coins, diamonds, hearts, max_hearts, super_shots, ads_off", "coins", "diamonds", "hearts", "MaxHearts", "SuperShots", "AdsOff");
        if (obj == null)
            return false;
        DataSaver.instance.SetCloudData(obj);
        return true;
    }

    private bool ReadEquipment(MySqlConnection c)
    {
        // The as cast gives null for a NULL column, and an empty or null text fails the step,
        // which stops the reads after it in GetUser.
        string text = Command(c, "SELECT equipment FROM users WHERE id = @id", "@id", UserId()).ExecuteScalar() as string;
        if (string.IsNullOrEmpty(text))
            return false;
        DataSaver.instance.SetCloudEquipment(text);
        return true;
    }

    private bool ReadLevels(MySqlConnection c)
    {
        bool any = false;
        using (MySqlDataReader reader = Command(c, "SELECT world, stars FROM levels WHERE user_id = @id ORDER BY world", "@id", UserId()).ExecuteReader())
        {
            while (reader.Read())
            {
                // Column 1 (stars text) and column 0 (world number) follow the SELECT order, and
                // the rows arrive in world order.
                DataSaver.instance.SetWorldProgress(reader.GetString(1), reader.GetInt32(0));
                any = true;
            }
        }
        // A user without stored levels has an empty first world.
        if (!any)
            DataSaver.instance.SetWorldProgress("[]", 0);
        // This step always succeeds, so missing level rows never stop the chain.
        return true;
    }

    private bool ReadMission(MySqlConnection c)
    {
        JSONClass obj = ReadUser(c, "current_mission, current_counter", "currentMission", "currentCounter");
        if (obj == null)
            return false;
        DataSaver.instance.SetCloudMission(obj.ToString());
        return true;
    }

    private bool ReadSkill(MySqlConnection c)
    {
        object skill = Command(c, "SELECT skill FROM users WHERE id = @id", "@id", UserId()).ExecuteScalar();
        // ExecuteScalar gives null when there is no row. A NULL value passes this check, and the
        // conversion below then throws, which Step counts as a failure.
        if (skill == null)
            return false;
        DataSaver.instance.SetCloudSkill(Convert.ToInt32(skill));
        return true;
    }

    private bool ReadStats(MySqlConnection c)
    {
        JSONClass obj = ReadUser(c, "total_shoots, total_goals, top_corner_goals, pole_hits, best_goal_streak, max_dist_goal, super_shots_done",
            "totalShoots", "totalGoals", "topCornerGoals", "poleHits", "bestGoalStreak", "maxDistGoal", "superShotsDone");
        if (obj == null)
            return false;
        DataSaver.instance.SetCloudStats(obj.ToString());
        return true;
    }

    private bool ReadMaxProgress(MySqlConnection c)
    {
        JSONClass obj = ReadUser(c, "max_world, max_level", "maxWorld", "maxLevel");
        // The step's success depends on DataSaver's own result as well as on the row existing.
        return obj != null && DataSaver.instance.SetCloudMaxProgress(obj.ToString());
    }

    #endregion

    #region Writing the local save

    private static bool UpdateUser(MySqlConnection connection, string assignments, params object[] parameters)
    {
        // The caller's pairs are copied and the @id pair is added, so every update is limited to
        // this user's row.
        object[] all = new object[parameters.Length + 2];
        parameters.CopyTo(all, 0);
        all[parameters.Length] = "@id";
        all[parameters.Length + 1] = UserId();
        // Succeeds only when more than zero rows are reported, so an id with no users row fails
        // the step.
        return Command(connection, "UPDATE users SET " + assignments + " WHERE id = @id", all).ExecuteNonQuery() > 0;
    }

    private bool WriteUserData(MySqlConnection c)
    {
        DataSaver data = DataSaver.instance;
        return UpdateUser(c, "coins = @coins, diamonds = @diamonds, hearts = @hearts, max_hearts = @maxHearts, super_shots = @superShots, ads_off = @adsOff",
            "@coins", (int)data.coins, "@diamonds", (int)data.diamonds, "@hearts", (int)data.hearts,
            "@maxHearts", (int)data.maxHearts, "@superShots", (int)data.superShots, "@adsOff", data.adsOff ? 1 : 0);
    }

    private bool WriteEquipment(MySqlConnection c)
    {
        return UpdateUser(c, "equipment = @equipment", "@equipment", DataSaver.instance.GetEquipmentData());
    }

    private bool WriteLevels(MySqlConnection c)
    {
        DataSaver data = DataSaver.instance;
        // One upsert runs per world index, from 0 to Count - 1; an empty list writes nothing. The
        // ON DUPLICATE KEY branch replaces stars only where the table has a unique key covering
        // user_id and world.
        for (int world = 0; world < data.passedLevelsStars.Count; world++)
        {
            Command(c, "INSERT INTO levels (user_id, world, stars) VALUES (@id, @world, @stars) ON DUPLICATE KEY UPDATE stars = VALUES(stars)",
                "@id", UserId(), "@world", world, "@stars", data.GetLevelProgressData(world)).ExecuteNonQuery();
        }
        // The row counts are not checked, so this write reports success whenever no command
        // throws.
        return true;
    }

    private bool WriteMission(MySqlConnection c)
    {
        return UpdateUser(c, "current_mission = @mission, current_counter = @counter",
            "@mission", DataSaver.instance.currMission, "@counter", DataSaver.instance.currMissionCounter);
    }

    private bool WriteSkill(MySqlConnection c)
    {
        return UpdateUser(c, "skill = @skill", "@skill", DataSaver.instance.skillLevel);
    }

    private bool WriteStats(MySqlConnection c)
    {
        DataSaver data = DataSaver.instance;
        return UpdateUser(c, "total_shoots = @shoots, total_goals = @goals, top_corner_goals = @corner, pole_hits = @pole, best_goal_streak = @streak, max_dist_goal = @dist, super_shots_done = @super",
            "@shoots", data.totalShoots, "@goals", data.totalGoals, "@corner", data.topCornerGoals, "@pole", data.poleHits,
            "@streak", data.bestGoalStreak, "@dist", data.maxDistGoal, "@super", data.superShotsDone);
    }

    private bool WriteMaxProgress(MySqlConnection c)
    {
        // The stored pair is whatever DataSaver reports as its maximum world and level when the
        // write runs.
        return UpdateUser(c, "max_world = @world, max_level = @level",
            "@world", DataSaver.instance.GetMaxWorld(), "@level", DataSaver.instance.GetMaxLevel());
    }

    #endregion
}
