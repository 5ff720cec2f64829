// Stand-in for the Parse SDK: the server is a table (a list of saved rows per class name) kept in its
// own file, Parse.json under Application.persistentDataPath, read at first use and written at each
// save, so a later run (or a new device, whose PlayerPrefs.json is gone) finds the same rows. SaveAsync
// stores a copy of an object's fields there and queries read copies back out. Every task is already
// complete when it is returned.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace Parse
{
    public class ParseObject
    {
        const string objectIdKey = "objectId";
        static readonly Dictionary<string, List<ParseObject>> s_table = new Dictionary<string, List<ParseObject>>();
        static bool s_read;
        static int s_lastObjectId;

        readonly Dictionary<string, object> m_fields = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }

        /// <summary>
        /// Null until the first save; a saved object keeps its id, so saving it again (or a copy a
        /// query returned) replaces the same row.
        /// </summary>
        public string ObjectId { get; private set; }

        /// <summary>
        /// A missing key throws KeyNotFoundException, as in the SDK.
        /// </summary>
        public object this[string key]
        {
            get { return m_fields[key]; }
            set { m_fields[key] = value; }
        }

        public bool TryGetValue<T>(string key, out T result)
        {
            object value;
            if (m_fields.TryGetValue(key, out value) && value is T)
            {
                result = (T)value;
                return true;
            }
            result = default(T);
            return false;
        }

        public Task SaveAsync()
        {
            lock (s_table)
            {
                List<ParseObject> rows;
                if (!table.TryGetValue(ClassName, out rows))
                {
                    rows = new List<ParseObject>();
                    s_table[ClassName] = rows;
                }

                if (ObjectId == null)
                {
                    s_lastObjectId++;
                    ObjectId = s_lastObjectId.ToString();
                }

                int index = rows.FindIndex(row => row.ObjectId == ObjectId);
                if (index >= 0)
                {
                    rows[index] = Copy();
                }
                else
                {
                    rows.Add(Copy());
                }
                Write();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes every row, with its id, to the file.
        /// </summary>
        static void Write()
        {
            var rows = s_table.ToDictionary(c => c.Key, c => c.Value.Select(row => new Dictionary<string, object>(row.m_fields) { { objectIdKey, row.ObjectId } }));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(filePath, JsonConvert.SerializeObject(rows));
        }

        static string filePath
        {
            get { return Path.Combine(Application.persistentDataPath, "Parse.json"); }
        }

        /// <summary>
        /// The rows, read from the file at first use.
        /// </summary>
        static Dictionary<string, List<ParseObject>> table
        {
            get
            {
                if (!s_read && File.Exists(filePath))
                {
                    foreach (var rows in JsonConvert.DeserializeObject<Dictionary<string, List<Dictionary<string, object>>>>(File.ReadAllText(filePath)))
                    {
                        s_table[rows.Key] = rows.Value.Select(fields => Row(rows.Key, fields)).ToList();
                    }
                }
                s_read = true;
                return s_table;
            }
        }

        static ParseObject Row(string className, Dictionary<string, object> fields)
        {
            ParseObject row = new ParseObject(className);
            row.ObjectId = (string)fields[objectIdKey];
            s_lastObjectId = System.Math.Max(s_lastObjectId, int.Parse(row.ObjectId));
            fields.Remove(objectIdKey);
            foreach (var field in fields)
            {
                row.m_fields[field.Key] = field.Value;
            }
            return row;
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className, new KeyValuePair<string, object>[0]);
        }

        /// <summary>
        /// Empties the stand-in server and deletes its file, so tests start from no saved rows.
        /// </summary>
        public static void ClearTable()
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            Reload();
        }

        /// <summary>
        /// Forgets the rows in memory, so the next use reads the file again, as a new run does (the
        /// host's side).
        /// </summary>
        public static void Reload()
        {
            lock (s_table)
            {
                s_table.Clear();
                s_read = false;
            }
        }

        /// <summary>
        /// Copies of the rows of a class whose fields equal every given value, in the order saved.
        /// </summary>
        internal static List<ParseObject> FindRows(string className, IList<KeyValuePair<string, object>> conditions)
        {
            lock (s_table)
            {
                List<ParseObject> rows;
                if (!table.TryGetValue(className, out rows))
                {
                    return new List<ParseObject>();
                }
                return rows.Where(row => conditions.All(row.Matches)).Select(row => row.Copy()).ToList();
            }
        }

        bool Matches(KeyValuePair<string, object> condition)
        {
            object value;
            return m_fields.TryGetValue(condition.Key, out value) && Equals(value, condition.Value);
        }

        ParseObject Copy()
        {
            var copy = new ParseObject(ClassName);
            copy.ObjectId = ObjectId;
            foreach (var field in m_fields)
            {
                copy.m_fields[field.Key] = field.Value;
            }
            return copy;
        }
    }

    /// <summary>
    /// Each Where call returns a new query with one more condition; the query it was called on is
    /// left unchanged.
    /// </summary>
    public class ParseQuery<T> where T : ParseObject
    {
        readonly string m_className;
        readonly KeyValuePair<string, object>[] m_conditions;

        internal ParseQuery(string className, KeyValuePair<string, object>[] conditions)
        {
            m_className = className;
            m_conditions = conditions;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            var conditions = m_conditions.Concat(new[] { new KeyValuePair<string, object>(key, value) }).ToArray();
            return new ParseQuery<T>(m_className, conditions);
        }

        /// <summary>
        /// Completes with null when no row matches.
        /// </summary>
        public Task<T> FirstAsync()
        {
            return Task.FromResult(Find().FirstOrDefault());
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return Task.FromResult<IEnumerable<T>>(Find());
        }

        List<T> Find()
        {
            return ParseObject.FindRows(m_className, m_conditions).Cast<T>().ToList();
        }
    }
}
