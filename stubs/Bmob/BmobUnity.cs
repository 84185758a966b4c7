// Stand-in for the Bmob SDK's cn.bmob.api.BmobUnity: the cloud database, here an in-memory store that answers on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.exception;
using cn.bmob.io;
using cn.bmob.tools;
using UnityEngine;

namespace cn.bmob.api
{
    public class BmobUnity : MonoBehaviour
    {
        // table name -> rows in creation order; static, so it outlives a scene reload.
        private static readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>();

        static BmobUnity()
        {
            Host.Resetting += () => tables.Clear();
        }

        private static List<Dictionary<string, object>> Table(string name)
        {
            if (!tables.TryGetValue(name, out var rows))
            {
                tables[name] = rows = new List<Dictionary<string, object>>();
            }
            return rows;
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        // The request is sent now; the server's work and the reply happen on the next frame, or the
        // request fails when the phone has no network by then.
        private void Reply(Action answer, Action<BmobException> fail)
        {
            StartCoroutine(NextFrame(answer, fail));
        }

        private IEnumerator NextFrame(Action answer, Action<BmobException> fail)
        {
            yield return null;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                fail(new BmobException("network unreachable"));
                yield break;
            }
            answer();
        }

        public void Find<T>(string table, BmobQuery query, BmobCallback<QueryCallbackData<T>> callback) where T : BmobTable, new()
        {
            Utilities.CheckNotNull(table, "table name must not be null");
            Utilities.CheckNotNull(query, "query must not be null");
            Reply(() =>
            {
                IEnumerable<Dictionary<string, object>> rows = Table(table);
                if (query.orderDescending != null)
                {
                    // Rows without the int column sort last.
                    rows = rows.OrderByDescending(r => r.TryGetValue(query.orderDescending, out object v) && v is int i ? i : int.MinValue);
                }
                if (query.limit >= 0)
                {
                    rows = rows.Take(query.limit);
                }
                var resp = new QueryCallbackData<T>();
                foreach (var row in rows)
                {
                    var fields = query.columns == null ? row : row.Where(f => f.Key == "objectId" || f.Key == "createdAt" || f.Key == "updatedAt" || query.columns.Contains(f.Key)).ToDictionary(f => f.Key, f => f.Value);
                    T obj = new T();
                    obj.readFields(new BmobInput(fields));
                    resp.results.Add(obj);
                }
                callback(resp, null);
            }, e => callback(null, e));
        }

        public void Create<T>(string table, T obj, BmobCallback<CreateCallbackData> callback) where T : BmobTable
        {
            Utilities.CheckNotNull(table, "table name must not be null");
            Utilities.CheckNotNull(obj, "object must not be null");
            var output = new BmobOutput();
            obj.write(output, true);
            Reply(() =>
            {
                var row = output.fields.Where(f => f.Value != null).ToDictionary(f => f.Key, f => f.Value);
                var rows = Table(table);
                string id;
                do
                {
                    // The stub makes the objectId itself from the first ten hex digits of a Guid,
                    // retrying on a clash within the table; with the real SDK the Bmob server
                    // assigns it.
                    id = Guid.NewGuid().ToString("N").Substring(0, 10);
                } while (rows.Any(r => (string)r["objectId"] == id));
                row["objectId"] = id;
                row["createdAt"] = row["updatedAt"] = Now();
                rows.Add(row);
                callback(new CreateCallbackData { objectId = id, createdAt = (string)row["createdAt"] }, null);
            }, e => callback(null, e));
        }

        // Merges the columns the object writes that are not null into the stored row.
        public void Update<T>(string table, string objectId, T obj, BmobCallback<UpdateCallbackData> callback) where T : BmobTable
        {
            Utilities.CheckNotNull(table, "table name must not be null");
            if (Utilities.Empty(objectId))
            {
                throw new BmobException("objectId must not be empty");
            }
            Utilities.CheckNotNull(obj, "object must not be null");
            var output = new BmobOutput();
            obj.write(output, false);
            Reply(() =>
            {
                var row = Table(table).FirstOrDefault(r => (string)r["objectId"] == objectId);
                if (row == null)
                {
                    callback(null, new BmobException("object not found for " + objectId));
                    return;
                }
                foreach (var f in output.fields.Where(f => f.Value != null))
                {
                    row[f.Key] = f.Value;
                }
                row["updatedAt"] = Now();
                callback(new UpdateCallbackData { updatedAt = (string)row["updatedAt"] }, null);
            }, e => callback(null, e));
        }
    }
}
