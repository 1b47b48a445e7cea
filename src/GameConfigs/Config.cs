/*
 * Loads typed configuration tables from JSON text and serves lookups on them through one shared,
 * lazily created instance. Each row type T must be loaded with Set<T> before any lookup. Set<T>
 * reads the table name and key field from the TableDefine attribute on T, asks an IConfigReader
 * for that table's JSON text, and deserializes it with LitJson into a List<T>. It then builds a
 * Table<T> from that list and stores it under typeof(T). Get, Contain, GetTable, Search, ForEach
 * and Jump throw ArgumentException for a type that has not been loaded. The three reader classes
 * supply the text from dictionaries on GameConfigSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameConfigs
{
    public class Config
    {
        /// <summary>
        /// Holds one entry per row type T, with a Table&lt;T&gt; stored as object and cast back
        /// with `as` on each read.
        /// </summary>
        private Dictionary<Type, object> tables = new Dictionary<Type, object>();

        public Config()
        { }

        private static Config instance = null;

        public static Config Instance
        {
            get
            {
                // The shared instance is created the first time Instance is read.
                if (instance == null)
                {
                    instance = new Config();
                }
                return instance;
            }
        }

        /// <summary>
        /// Removes every loaded table, so Set&lt;T&gt; can load a type again afterwards.
        /// </summary>
        public void Clear()
        {
            tables.Clear();
        }

        public string GetTableName<T> ()
        {
            // The name and key both come from the TableDefine attribute on T itself; a type
            // without that attribute makes this method throw, and so makes Set<T> fail.
            TableDefine parse = (TableDefine)System.Attribute.GetCustomAttribute( typeof(T), typeof(TableDefine) );
 
            if (parse == null)
            {
                throw new ArgumentException( "not find table name in class: " + typeof(T).ToString() );
            }

            return parse.table_name;
        }

        public string GetTableKey<T> ()
        {
            TableDefine parse = (TableDefine)System.Attribute.GetCustomAttribute( typeof(T), typeof(TableDefine) );
 
            if (parse == null)
            {
                throw new ArgumentException( "not find table key in class: " + typeof(T).ToString() );
            }

            return parse.table_key;
        }

        /// <summary>
        /// Throws if T was never loaded with Set&lt;T&gt;; otherwise the lookup by key is left to
        /// Table&lt;T&gt;.Get.
        /// </summary>
        public T Get<T>(int key)
        {
            if ( !tables.ContainsKey( typeof(T) ) )
            {
                throw new ArgumentException( "not find table: " + typeof(T).ToString() );
            }

            Table<T> table = tables[typeof(T)] as Table<T>;
            
            return table.Get(key);
        }

        public bool Contain<T>(int key)
        {
            if ( !tables.ContainsKey( typeof(T) ) )
            {
                throw new ArgumentException( "not find table: " + typeof(T).ToString() );
            }

            Table<T> table = tables[typeof(T)] as Table<T>;
            return table.Contain(key);
        }

        public Table<T> GetTable<T> ()
        {
            if ( !tables.ContainsKey( typeof(T) ) )
            {
                throw new ArgumentException( "not find table: " + typeof(T).ToString() );
            }

            return tables[typeof(T)] as Table<T>;
        }

        /// <summary>
        /// Scans every row of T's table in the order Values() returns, and returns an empty list
        /// when nothing matches.
        /// </summary>
        public List<T> Search<T>(Predicate<T> pre)
        {
            List<T> allValues = GetTable<T>().Values();
            List<T> ret = new List<T>();
            for (int i = 0; i < allValues.Count; i++)
            {
                if (pre(allValues[i]))
                    ret.Add(allValues[i]);
            }
            return ret;
        }

        public void ForEach<T>(Action<T> action)
        {
            List<T> allValues = GetTable<T>().Values();
            for (int i = 0; i < allValues.Count; i++)
            {
                action(allValues[i]);
            }
        }

        /// <summary>
        /// Follows a reference from a row of T to a row of TR: with key 5, row 5 of T is fetched,
        /// foreign_key maps it to an id such as 12, and row 12 of TR is returned; both types must
        /// already be loaded.
        /// </summary>
        public TR Jump<T,TR>(int key, ForeignKey<T> foreign_key)
        {
            T data = Get<T>(key);
            return Get<TR> (foreign_key (data));
        }

        public void Set<T>(IConfigReader resource)
        {
            try
            {
                // A type can be loaded only once; Clear must run before it can be loaded again.
                if (tables.ContainsKey(typeof(T)))
                {
                    throw new ArgumentException("config: " + GetTableName<T> () + " loads again");
                }

                string text = resource.GetConfigText(GetTableName<T> () );

                List<T> infos = LitJson.JsonMapper.ToObject<List<T>>( text );

                Table<T> table = Table<T>.Create(GetTableName<T> (), GetTableKey<T> (), infos );

                tables[typeof(T)] = table;
            }
            catch
            {
                // Any failure while loading is logged with the type name and then rethrown
                // unchanged.
                Debug.LogError("config: " + typeof(T).ToString() + " error");
                throw;
            }
        }
    }

    public class LanguageReader : IDisposable, IConfigReader
    {
        public string GetConfigText (string table_name )
        {
            // Indexes LanTable directly, with no check that the table name is present.
            return GameConfigSource.LanTable[table_name];
        }

        public void Dispose()
        {

        }

        ~LanguageReader ()
        {
        
        }
    }

    public class OtherConfigurationReader : IDisposable, IConfigReader
    {
        public string GetConfigText (string table_name )
        {
            Debug.Log("OtherConfigurationReader : " + table_name);
            // A missing source dictionary or table name yields an empty string instead of an
            // exception.
            if(GameConfigSource.OtherTables == null || !GameConfigSource.OtherTables.ContainsKey(table_name))
                return string.Empty;
            return GameConfigSource.OtherTables[table_name];
        }

        public void Dispose()
        {

        }

        ~OtherConfigurationReader ()
        {

        }
    }

    public class AudioConfigurationReader : IDisposable, IConfigReader
    {
        public string GetConfigText (string table_name )
        {
            if(GameConfigSource.AudioTables == null || !GameConfigSource.AudioTables.ContainsKey(table_name))
                return string.Empty;
            return GameConfigSource.AudioTables[table_name];
        }

        public void Dispose()
        {

        }

        ~AudioConfigurationReader ()
        {

        }
    }
}
