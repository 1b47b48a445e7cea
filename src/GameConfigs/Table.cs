using System;
using System.Collections.Generic;
using System.Reflection;

namespace GameConfigs
{
    /// <summary>
    /// The typed rows of one config table, keyed by the integer value of the table's key field.
    /// Rows keep the order of the file.
    /// </summary>
    public class Table<T>
    {
        public string name;
        private Dictionary<int, T> rows = new Dictionary<int, T>();
        private List<int> keys = new List<int>();

        /// <summary>
        /// A repeated key throws, so a table with two rows under one key never loads.
        /// </summary>
        public static Table<T> Create(string name, string key, List<T> infos)
        {
            FieldInfo field = typeof(T).GetField(key);
            if (field == null)
            {
                throw new ArgumentException("no key field " + key + " in " + typeof(T).ToString());
            }
            Table<T> table = new Table<T>();
            table.name = name;
            for (int i = 0; i < infos.Count; i++)
            {
                int id = Convert.ToInt32(field.GetValue(infos[i]));
                if (table.rows.ContainsKey(id))
                {
                    throw new ArgumentException("config: " + name + " key " + id + " duplicate definition");
                }
                table.rows.Add(id, infos[i]);
                table.keys.Add(id);
            }
            return table;
        }

        /// <summary>
        /// A missing key throws, naming the table and the key.
        /// </summary>
        public T Get(int key)
        {
            T row;
            if (!rows.TryGetValue(key, out row))
            {
                throw new KeyNotFoundException("config: " + name + " has no key " + key);
            }
            return row;
        }

        public bool Contain(int key)
        {
            return rows.ContainsKey(key);
        }

        public List<int> Keys()
        {
            return new List<int>(keys);
        }

        public List<T> Values()
        {
            List<T> values = new List<T>();
            for (int i = 0; i < keys.Count; i++)
            {
                values.Add(rows[keys[i]]);
            }
            return values;
        }
    }
}
