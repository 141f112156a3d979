/*
 * A lazily created singleton that keeps one loaded GameDatabase asset for each GameDatabase
 * subclass. Register<T> loads the asset from Resources and stores it under typeof(T). Get<T> looks
 * it up by that same type. A type that was never registered makes Get log a warning and return
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataManager
{
    Dictionary<Type, GameDatabase> databases;

	public DataManager()
	{
        databases = new Dictionary<Type, GameDatabase>();
	}

    private static DataManager instance;
    public static DataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DataManager();
            }
            return instance;
        }
    }

    public void Register<T>(string path) where T : GameDatabase
    {
        T database = Resources.Load<T>(path);
        // Dictionary.Add throws when the same type is registered twice. A path that Resources.Load
        // cannot find stores null under the type.
        databases.Add(typeof(T), database);
    }

    public T Get<T>() where T : GameDatabase
    {
        if (databases.ContainsKey(typeof(T)) == false)
        {
            Debug.LogWarning("DataManager: You need to register the type before trying to get it! Type: " + typeof(T).Name);
            return null;
        }

        return databases[typeof(T)] as T;
    }
}
